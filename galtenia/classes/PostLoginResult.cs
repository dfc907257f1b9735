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
        public PostLoginResult(EmployeeClass employee)
        {
            this.Employee = employee;
        }

        /// <summary>
        /// A member can't share its class's name, so the attribute binds this property to
        /// "PostLoginResult".
        /// </summary>
        [JsonProperty("PostLoginResult")]
        public EmployeeClass Employee { get; set; }
    }
}
