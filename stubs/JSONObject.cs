// Stand-in for JSONObject (the small JSON builder the scripts use for HTTP request bodies): an object built
// with AddField and printed as compact JSON (strings quoted, bools true/false, numbers bare).
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
	// Field name and its value already written as JSON text, in insertion order.
	private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

	public JSONObject() { }

	public void AddField(string name, string val) { Put(name, val == null ? "null" : SimpleJSON.JSONNode.Quote(val)); }
	public void AddField(string name, bool val) { Put(name, val ? "true" : "false"); }
	public void AddField(string name, int val) { Put(name, val.ToString(CultureInfo.InvariantCulture)); }
	public void AddField(string name, long val) { Put(name, val.ToString(CultureInfo.InvariantCulture)); }
	public void AddField(string name, float val)
	{
		Put(name, float.IsFinite(val) ? val.ToString("R", CultureInfo.InvariantCulture) : "null");
	}
	public void AddField(string name, JSONObject val) { Put(name, val == null ? "null" : val.Print()); }

	private void Put(string name, string json) { fields.Add(new KeyValuePair<string, string>(name, json)); }

	// Compact output; pretty printing is not used by the scripts and prints the same.
	public string Print(bool pretty = false)
	{
		StringBuilder sb = new StringBuilder("{");
		foreach (KeyValuePair<string, string> f in fields)
		{
			if (sb.Length > 1) sb.Append(',');
			sb.Append(SimpleJSON.JSONNode.Quote(f.Key)).Append(':').Append(f.Value);
		}
		return sb.Append('}').ToString();
	}

	public override string ToString() { return Print(); }
}
