/*
 * Holds a JSON reply carrying a message and a TranID, both as strings, which Json.NET builds
 * through the marked constructor.
 */
using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace galtenia.classes
{
    [Preserve(AllMembers = true)]
    public class PostMessage
    {
        [Newtonsoft.Json.JsonConstructor]
        public PostMessage(string message, string tranID)
        {
            this.Message = message;
            this.TranID = tranID;
        }
        [JsonProperty("Message")]
        public string Message { get; set; }
        [JsonProperty("TranID")]
        public string TranID { get; set; }
    }
}
