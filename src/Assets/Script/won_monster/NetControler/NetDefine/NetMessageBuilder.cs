/*
 * Builds the JSON envelope for one outgoing request. The envelope is an object with a type and a
 * nested message holding the action, a seconds timestamp fixed at construction, and the caller's
 * data payload. ToJson writes the skeleton with a null data slot, parses it back, then inserts the
 * JsonData payload so it is embedded as a JSON tree.
 */
using System;
using System.Text;
using LitJson;

public class NetMessageBuilder{
	
	private string type;
	private string action;
	private JsonData data;
	/// <summary>
	/// Set once in the constructor, so calling ToJson repeatedly gives the same time; the
	/// parameterless constructor leaves it at 0.
	/// </summary>
	private int timeStamp;
	
	public NetMessageBuilder(){
	}
	
	public NetMessageBuilder(string _type, string _action, JsonData _data) {
		type = _type;
		action = _action;
		data = _data;
		timeStamp = getUnixTimeStamp(DateTime.Now);
	}
	
	/// <summary>
	/// Subtracts the 1970-01-01 epoch, converted to local time, from a local time to get seconds
	/// since the epoch; the int cast drops fractional seconds.
	/// </summary>
	private int getUnixTimeStamp(DateTime time) {
        DateTime unixTimeStampStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        return (int)(time - unixTimeStampStart).TotalSeconds;
    }
	
	public string ToJson() {
		StringBuilder sb = new StringBuilder();
		JsonWriter jw = new JsonWriter(sb);
		jw.WriteObjectStart();
		jw.WritePropertyName("type");
		jw.Write(type);
		
		jw.WritePropertyName("message");
		jw.WriteObjectStart();
			jw.WritePropertyName("action");
			jw.Write(action);

			jw.WritePropertyName("time");
			jw.Write(timeStamp);

			jw.WritePropertyName("data");
			jw.Write(null);
		jw.WriteObjectEnd();
		jw.WriteObjectEnd();
		
		// Parsing the written text back gives a JsonData tree whose message.data slot can take the
		// payload node, which jd.ToJson then serializes inline.
		JsonData jd = JsonMapper.ToObject(sb.ToString());
		JsonData messageJd = jd["message"];
		messageJd["data"] = data;
		
		return jd.ToJson();
	}
}
