// Stand-in for Acr.UserDialogs (not served here): the phone stand-in draws no loading spinner,
// so Loading shows nothing and its handle closes nothing.
using System;

namespace Acr.UserDialogs
{
    public enum MaskType
    {
        Black
    }

    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        public IDisposable Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            return new Spinner();
        }

        class Spinner : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}
