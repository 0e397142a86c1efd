// Stand-in for MiniJSON: jsonDecode reads JSON into Hashtable objects, ArrayList arrays, strings,
// doubles and bools, handing the parsing on to System.Text.Json. Text that is not JSON gives null.
using System.Collections;
using System.Text.Json;

public class MiniJSON {
    public static object jsonDecode(string json) {
        try {
            using (JsonDocument document = JsonDocument.Parse(json)) {
                return _Value(document.RootElement);
            }
        }
        catch (JsonException) {
            return null;
        }
    }

    private static object _Value(JsonElement element) {
        switch (element.ValueKind) {
            case JsonValueKind.Object:
                Hashtable obj = new Hashtable();
                foreach (JsonProperty property in element.EnumerateObject()) {
                    obj[property.Name] = _Value(property.Value);
                }
                return obj;
            case JsonValueKind.Array:
                ArrayList array = new ArrayList();
                foreach (JsonElement item in element.EnumerateArray()) {
                    array.Add(_Value(item));
                }
                return array;
            case JsonValueKind.String:
                return element.GetString();
            case JsonValueKind.Number:
                return element.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }
}
