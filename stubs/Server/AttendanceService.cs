// Stand-in for the attendance service that the app signs in to and punches at; the real service
// can't be had here. It does the work from attendance.json beside it: its employees, and the
// clocks each may use with their position, radius in metres and the transaction type id of each
// punch kind they accept. Routes and answers are those the app's classes read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Server
{
    public record Employee(string UserName, string Password, string EmployeeID, string FullName, string SecondaryFullName,
        string EmployeeCode, string JobTitle, string Branch, string Department, string EmploymentDate, string[] Clocks);

    public record Clock(string ClockID, string ClockName, double Latitude, double Longitude, double Radius, Dictionary<string, string> Punches);

    public record AttendanceData(Employee[] Employees, Clock[] Clocks);

    public static class AttendanceService
    {
        /// <summary>The ten punch kinds, in the order of the app's buttons, with their English and Arabic names.</summary>
        static readonly (string Key, string English, string Arabic)[] Kinds =
        {
            ("WorkIn", "Work in", "دخول عمل"), ("WorkOut", "Work out", "خروج عمل"),
            ("BreakIn", "Break in", "دخول استراحة"), ("BreakOut", "Break out", "خروج استراحة"),
            ("LeaveIn", "Leave in", "دخول إجازة"), ("LeaveOut", "Leave out", "خروج إجازة"),
            ("SickIn", "Sick in", "دخول مرضية"), ("SickOut", "Sick out", "خروج مرضية"),
            ("BusinessIn", "Business in", "دخول مهمة عمل"), ("BusinessOut", "Business out", "خروج مهمة عمل"),
        };

        public static void Main(string[] args) => Create(args).Run();

        public static WebApplication Create(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.ConfigureHttpJsonOptions(options => options.SerializerOptions.PropertyNamingPolicy = null);
            WebApplication app = builder.Build();
            AttendanceData data = JsonSerializer.Deserialize<AttendanceData>(
                File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "attendance.json")), new JsonSerializerOptions(JsonSerializerDefaults.Web));
            int punches = 0;

            Employee FindEmployee(string id) => data.Employees.FirstOrDefault(employee => employee.EmployeeID == id);
            IEnumerable<Clock> ClocksOf(Employee employee) => data.Clocks.Where(clock => employee != null && employee.Clocks.Contains(clock.ClockID));

            async Task<IResult> PostLogin(HttpRequest request)
            {
                // The app posts a JSON array holding one object, as text/plain.
                string body = await new StreamReader(request.Body).ReadToEndAsync();
                Dictionary<string, string> login = JsonSerializer.Deserialize<List<Dictionary<string, string>>>(body)[0];
                Employee employee = data.Employees.FirstOrDefault(e => e.UserName == login["Uname"] && e.Password == login["UPass"]);
                var result = new Dictionary<string, string>
                {
                    ["EmployeeID"] = employee?.EmployeeID, ["FullName"] = employee?.FullName, ["SecondaryFullName"] = employee?.SecondaryFullName,
                    ["EmployeeCode"] = employee?.EmployeeCode, ["JobTitle"] = employee?.JobTitle, ["Branch"] = employee?.Branch,
                    ["Department"] = employee?.Department, ["EmploymentDate"] = employee?.EmploymentDate,
                    ["Success"] = employee == null ? "false" : "true",
                    ["Message"] = employee == null ? Say(login["Lang"], "The user name or password is incorrect", "اسم المستخدم أو كلمة المرور غير صحيحة") : "",
                };
                return Results.Json(new Dictionary<string, object> { ["PostLoginResult"] = result });
            }

            app.MapPost("/public/voltserviceimpl.svc/PostLogin", PostLogin);
            app.MapPost("/public/tornetor.svc/PostLogin", PostLogin);

            app.MapGet("/public/voltserviceimpl.svc/AvailableAttendanceClock", (string UserID, string lang) =>
                ClocksOf(FindEmployee(UserID)).Select(clock => new Dictionary<string, string>
                {
                    ["ClockName"] = clock.ClockName,
                    ["DistanceFromClock"] = Invariant(clock.Radius),
                    ["VOLTLatitude"] = Invariant(clock.Latitude),
                    ["VOLTLongitude"] = Invariant(clock.Longitude),
                    ["strMessage"] = "",
                }));

            app.MapGet("/public/voltserviceimpl.svc/ValidateLocation", (string MobileLatitude, string MobileLongitude, string UserID, string lang) =>
            {
                double latitude = double.Parse(MobileLatitude, CultureInfo.InvariantCulture);
                double longitude = double.Parse(MobileLongitude, CultureInfo.InvariantCulture);
                Clock nearest = ClocksOf(FindEmployee(UserID))
                    .Where(clock => Metres(clock, latitude, longitude) <= clock.Radius)
                    .OrderBy(clock => Metres(clock, latitude, longitude))
                    .FirstOrDefault();
                if (nearest == null)
                {
                    return new[] { new Dictionary<string, string> { ["strMessage"] = Say(lang, "You are not within the range of any of your attendance clocks", "أنت لست ضمن نطاق أي من ساعات الحضور الخاصة بك") } };
                }
                var clockList = new Dictionary<string, string> { ["ClockID"] = nearest.ClockID, ["ClockName"] = nearest.ClockName };
                foreach (var kind in Kinds)
                {
                    clockList[kind.Key] = nearest.Punches.GetValueOrDefault(kind.Key, "");
                }
                clockList["strMessage"] = "";
                return new[] { clockList };
            });

            app.MapGet("/public/voltserviceimpl.svc/InsertPunchAttendance", (string MobileLatitude, string MobileLongitude, string UserID, string TranTypeID, string ClockID, string lang) =>
            {
                Employee employee = FindEmployee(UserID);
                Clock clock = ClocksOf(employee).FirstOrDefault(c => c.ClockID == ClockID);
                string message;
                string tranID = "";
                var kind = Kinds.FirstOrDefault(k => clock != null && !string.IsNullOrEmpty(TranTypeID) && clock.Punches.GetValueOrDefault(k.Key) == TranTypeID);
                if (clock == null)
                {
                    message = Say(lang, "This clock is not one of yours", "هذه الساعة ليست من ساعاتك");
                }
                else if (kind.Key == null)
                {
                    message = Say(lang, $"{clock.ClockName} does not accept this punch", $"{clock.ClockName} لا تقبل هذه الحركة");
                }
                else if (Metres(clock, double.Parse(MobileLatitude, CultureInfo.InvariantCulture), double.Parse(MobileLongitude, CultureInfo.InvariantCulture)) > clock.Radius)
                {
                    message = Say(lang, $"You are not within the range of {clock.ClockName}", $"أنت لست ضمن نطاق {clock.ClockName}");
                }
                else
                {
                    tranID = Interlocked.Increment(ref punches).ToString(CultureInfo.InvariantCulture);
                    message = Say(lang, $"{kind.English} recorded at {clock.ClockName}", $"تم تسجيل {kind.Arabic} في {clock.ClockName}");
                    Console.WriteLine($"punch {tranID}: {employee.UserName} {kind.English} at {clock.ClockName} ({MobileLatitude},{MobileLongitude})");
                }
                return new[] { new Dictionary<string, string> { ["Message"] = message, ["TranID"] = tranID } };
            });
            return app;
        }

        static string Say(string lang, string english, string arabic) => lang == "ar" ? arabic : english;

        static string Invariant(double value) => value.ToString(CultureInfo.InvariantCulture);

        /// <summary>Great-circle distance in metres from the clock to the position.</summary>
        static double Metres(Clock clock, double latitude, double longitude)
        {
            const double EarthRadius = 6371000;
            double Radians(double degrees) => degrees * Math.PI / 180;
            double dLat = Radians(latitude - clock.Latitude);
            double dLon = Radians(longitude - clock.Longitude);
            double a = Math.Pow(Math.Sin(dLat / 2), 2)
                + Math.Cos(Radians(clock.Latitude)) * Math.Cos(Radians(latitude)) * Math.Pow(Math.Sin(dLon / 2), 2);
            return 2 * EarthRadius * Math.Asin(Math.Sqrt(a));
        }
    }
}
