// Stand-in for the Android API (org.json): JSONObject and JSONArray over System.Text.Json.
using System;
using System.Text.Json.Nodes;
using Android.Runtime;

namespace Org.Json
{
	[Register ("org/json/JSONObject", DoNotGenerateAcw = true)]
	public partial class JSONObject : Java.Lang.Object
	{
		readonly JsonObject node;

		public JSONObject ()
		{
			node = new JsonObject ();
		}

		public virtual JSONObject Put (string name, Java.Lang.Object value)
		{
			// org.json removes the key when the value is null and keeps numbers numeric. This stub
			// stores JSON null, or the value's ToString text as a string.
			node [name] = value == null ? null : JsonValue.Create (value.ToString ());
			return this;
		}

		/// <summary>The int value of name; a missing or non-numeric value throws, as org.json does.</summary>
		public virtual int GetInt (string name)
		{
			var v = node [name] ?? throw new JSONException ("JSONObject[\"" + name + "\"] not found.");
			try {
				return (int) v.GetValue<double> ();
			} catch (InvalidOperationException) {
				if (int.TryParse (v.ToString (), out int n))
					return n;
				throw new JSONException ("JSONObject[\"" + name + "\"] is not a number.");
			}
		}

		public override string ToString () => node.ToJsonString ();
	}

	[Register ("org/json/JSONArray", DoNotGenerateAcw = true)]
	public partial class JSONArray : Java.Lang.Object
	{
		readonly JsonArray node;

		public JSONArray ()
		{
			node = new JsonArray ();
		}

		public virtual JSONArray Put (int value)
		{
			node.Add (value);
			return this;
		}

		public override string ToString () => node.ToJsonString ();
	}

	[Register ("org/json/JSONException", DoNotGenerateAcw = true)]
	public partial class JSONException : Java.Lang.Exception
	{
		public JSONException (string message) : base (message)
		{
		}
	}
}
