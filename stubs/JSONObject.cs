// Small working replacement for the org.json-style JSONObject class that Settings.cs uses,
// handed on to System.Text.Json.
using System.Text.Json.Nodes;

public class JSONObject {
    private readonly JsonObject values;

    public JSONObject() { values = new JsonObject(); }

    public JSONObject(string json) { values = JsonNode.Parse(json)?.AsObject() ?? new JsonObject(); }

    public JSONObject put(string name, object value) {
        values[name] = JsonValue.Create(value);
        return this;
    }

    private T Opt<T>(string name, T fallback) {
        try {
            // Another JSON type gives the fallback, as a number for optString; org.json converts
            // such values instead.
            return values[name] is JsonValue value ? value.GetValue<T>() : fallback;
        } catch (System.Exception) {
            return fallback;
        }
    }

    public bool optBoolean(string name, bool fallback) => Opt(name, fallback);
    public int optInt(string name, int fallback) => Opt(name, fallback);
    public long optLong(string name, long fallback) => Opt(name, fallback);
    public double optDouble(string name, double fallback) => Opt(name, fallback);
    public string optString(string name, string fallback) => Opt(name, fallback);

    public override string ToString() => values.ToJsonString();
}
