// Stands in for System.Net.Json (JsonTextParser, JsonObject, JsonObjectCollection), handing the
// parsing on to Newtonsoft.Json.
using Newtonsoft.Json.Linq;

namespace System.Net.Json
{
    public class JsonObject
    {
        protected readonly JToken token;

        internal JsonObject(JToken token)
        {
            this.token = token;
        }

        /// <summary>
        /// The plain value of a string, number or boolean; the object itself for anything else.
        /// </summary>
        public object GetValue()
        {
            JValue value = token as JValue;
            return value != null ? value.Value : this;
        }

        internal static JsonObject From(JToken token)
        {
            if (token == null)
                return null;
            return token is JObject ? new JsonObjectCollection((JObject)token) : new JsonObject(token);
        }
    }

    public class JsonObjectCollection : JsonObject
    {
        internal JsonObjectCollection(JObject token) : base(token)
        {
        }

        /// <summary>
        /// The member of that name, or null when there is none.
        /// </summary>
        public JsonObject this[string name]
        {
            get { return From(((JObject)token)[name]); }
        }
    }

    public class JsonTextParser
    {
        public JsonObject Parse(string text)
        {
            return JsonObject.From(JToken.Parse(text));
        }
    }
}
