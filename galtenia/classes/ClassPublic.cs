/*
 * Reports whether the device has internet access right now; every other network state, including
 * local-only or unknown, gives false.
 */
using System.Net.Http;
using System.Security.Cryptography;
using Xamarin.Essentials;

namespace galtenia.classes
{
    class ClassPublic
    {
        public static bool HasInternet()
        {
            var connection = Connectivity.NetworkAccess;
            if (connection == NetworkAccess.Internet)
            {
                return true;
            }
            return false;
        }
    }
}
