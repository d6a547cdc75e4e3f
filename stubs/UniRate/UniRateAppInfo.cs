// Stand-in for the UniRate plug-in (UniRateAppInfo): the store lookup's answer, read from its JSON text.
using Newtonsoft.Json.Linq;

namespace Google2u
{
    /// <summary>
    /// Reads only the first entry of the results array; without a version, validAppInfo stays
    /// false.
    /// </summary>
    public class UniRateAppInfo
    {
        public bool validAppInfo;
        public string version;
        public string releaseNotes;

        public UniRateAppInfo(string json)
        {
            try
            {
                JArray results = JObject.Parse(json)["results"] as JArray;
                JToken app = results != null && results.Count > 0 ? results[0] : null;
                if (app != null)
                {
                    version = (string)app["version"];
                    releaseNotes = (string)app["releaseNotes"];
                    validAppInfo = !string.IsNullOrEmpty(version);
                }
            }
            catch (Newtonsoft.Json.JsonException)
            {
                validAppInfo = false;
            }
        }
    }
}
