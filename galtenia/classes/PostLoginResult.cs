using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace galtenia.classes
{
    [Preserve(AllMembers = true)]

    public class PostLoginResult
    {
        /// <summary>
        /// Reply wrapper: the employee object sits under the "PostLoginResult" key.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public PostLoginResult(EmployeeClass ostLoginResult)
        {
            this.ostLoginResult = ostLoginResult;
        }

        /// <summary>
        /// The property name lacks the leading letter, but the attribute still binds it to
        /// "PostLoginResult".
        /// </summary>
        [JsonProperty("PostLoginResult")]
        public EmployeeClass ostLoginResult { get; set; }
    }
}
