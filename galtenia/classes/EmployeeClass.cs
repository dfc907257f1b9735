/*
 * Holds an employee record read from JSON: ID, names, code, job title, branch, department and
 * employment date, all as strings. Success and Message fields report the outcome. Json.NET builds
 * it through the marked constructor, and Preserve keeps its members from being removed by the
 * linker.
 */
using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace galtenia.classes
{
    [Preserve(AllMembers = true)]

    public class EmployeeClass
    {
        /// <summary>
        /// A key missing from the JSON arrives here as null, so the matching property stays null.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public EmployeeClass(string employeeID, string fullName, string secondaryFullName, string employeeCode, string jobTitle, string branch, string department, string employmentDate, string success, string message)
        {
            this.EmployeeID = employeeID;
            this.FullName = fullName;
            this.SecondaryFullName = secondaryFullName;
            this.EmployeeCode = employeeCode;
            this.JobTitle = jobTitle;
            this.Branch = branch;
            this.Department = department;
            this.EmploymentDate = employmentDate;
            this.Success = success;
            this.Message = message;
        }
        [JsonProperty("EmployeeID")]
        public string EmployeeID { get; set; }
        [JsonProperty("FullName")]
        public string FullName { get; set; }
        [JsonProperty("SecondaryFullName")]
        public string SecondaryFullName { get; set; }
        [JsonProperty("EmployeeCode")]
        public string EmployeeCode { get; set; }
        [JsonProperty("JobTitle")]
        public string JobTitle { get; set; }
        [JsonProperty("Branch")]
        public string Branch { get; set; }
        [JsonProperty("Department")]
        public string Department { get; set; }
        [JsonProperty("EmploymentDate")]
        public string EmploymentDate { get; set; }
        /// <summary>
        /// Success is a string rather than a bool, so any check on it compares text.
        /// </summary>
        [JsonProperty("Success")]
        public string Success { get; set; }
        [JsonProperty("Message")]
        public string Message { get; set; }
    }
}
