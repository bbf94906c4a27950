// Stand-in for MiniJSON: hands on to Newtonsoft.Json; an object becomes a Dictionary<string, object>, an array a List<object>.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace MiniJSON {
	public static class Json {
		public static object Deserialize(string json) {
			return Plain(JToken.Parse(json));
		}

		static object Plain(JToken token) {
			if (token is JObject o) {
				return o.Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
			}
			return token is JArray a ? a.Select(Plain).ToList() : ((JValue)token).Value;
		}
	}
}
