/*
 * Points GameCfgFile.FilePath at a one-line temp file before PlayerProfile wakes, then checks that
 * only an active "UnlockAllLevels=true" line sets allLevelsUnlocked. A second test reads the
 * shipped config, which SceneTest restores for every test.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ConfigTests : SceneTest
{
    /// <summary>
    /// The cases show that spaces around "=" are accepted and that a line starting with "#" is
    /// ignored.
    /// </summary>
    [Theory]
    [InlineData("UnlockAllLevels=true", true)]
    [InlineData("UnlockAllLevels = false", false)]
    [InlineData("# UnlockAllLevels=true", false)]
    public void OnlyUnlockAllLevelsTrueInTheConfigUnlocksAllLevels(string config, bool unlocked)
    {
        // GetTempFileName creates an empty file. The path has to be set before Add, because the
        // profile reads it on waking.
        GameCfgFile.FilePath = Path.GetTempFileName();
        File.WriteAllText(GameCfgFile.FilePath, config);
        Assert.Equal(unlocked, Add<PlayerProfile>().allLevelsUnlocked);
        File.Delete(GameCfgFile.FilePath);
    }

    [Fact]
    public void TheProfileReadsTheShippedConfigAndIsTheInstanceUntilDestroyed()
    {
        PlayerProfile profile = Add<PlayerProfile>();
        Assert.False(profile.allLevelsUnlocked);
        bool entry = true;
        // The shipped file contains the key, so Get returns true, yet the profile reads it as not
        // unlocked.
        Assert.True(GameCfgFile.Cfg.Get("UnlockAllLevels", ref entry));
        Assert.Same(profile, PlayerProfile.Instance);
        Object.Destroy(profile.gameObject);
        // Destroying the profile clears the static Instance.
        Assert.Null(PlayerProfile.Instance);
    }
}
