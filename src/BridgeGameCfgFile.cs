/// <summary>
/// Reads the game-specific UnlockAllLevels config entry and, when it is present and true, sets the
/// player profile's allLevelsUnlocked flag.
/// </summary>
public class BridgeGameCfgFile : GameCfgFile {

    public BridgeGameCfgFile() : base() {
    }

    protected override void _ReadGameSpecificEntries() {
        bool UnlockAllLevels = false;

        if (GameCfgFile.Cfg.Get("UnlockAllLevels", ref UnlockAllLevels) && UnlockAllLevels) {
            SingletonMonoBehaviour<PlayerProfile>.Instance.allLevelsUnlocked = true;
        }
    }
}
