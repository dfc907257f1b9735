// Part of the phone stand-in (stubs/Host, see README): the platform services that Xamarin.Forms
// asks the Android head for, and the phone's one UI thread. Off a phone there is no renderer, so
// sizes and colours are fixed values and the members that no page reaches say so.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    /// <summary>
    /// Runs posted work one item at a time on its own thread and counts the async void methods
    /// that are running, so the phone can tell when the app has nothing left to do.
    /// </summary>
    public class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread thread;
        int queued;
        int operations;

        public UiThread(Action afterEach)
        {
            thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach ((SendOrPostCallback callback, object state) in queue.GetConsumingEnumerable())
                {
                    try
                    {
                        callback(state);
                        afterEach();
                    }
                    catch (Exception error)
                    {
                        Failure ??= error;
                    }
                    Changed(() => queued--);
                }
            }) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        /// <summary>The first exception that escaped the app's code.</summary>
        public Exception Failure { get; private set; }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback callback, object state)
        {
            Changed(() => queued++);
            queue.Add((callback, state));
        }

        public override SynchronizationContext CreateCopy() => this;

        public override void OperationStarted() => Changed(() => operations++);

        public override void OperationCompleted() => Changed(() => operations--);

        /// <summary>Runs the function on this thread and waits for its result.</summary>
        public T Invoke<T>(Func<T> function)
        {
            var result = new TaskCompletionSource<T>();
            Post(_ =>
            {
                try
                {
                    result.SetResult(function());
                }
                catch (Exception error)
                {
                    result.SetException(error);
                }
            }, null);
            return result.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action action) => Invoke(() => { action(); return true; });

        /// <summary>
        /// Waits until no work is queued and no async void method runs, or until an alert waits
        /// for its answer (the method that showed it runs until it is answered).
        /// </summary>
        public void WaitIdle(Func<bool> alertWaiting)
        {
            lock (queue)
            {
                while (Failure == null && (queued > 0 || (operations > 0 && !alertWaiting())))
                {
                    Monitor.Wait(queue, 50);
                }
            }
        }

        void Changed(Action change)
        {
            lock (queue)
            {
                change();
                Monitor.PulseAll(queue);
            }
        }

        public void Stop() => queue.CompleteAdding();
    }

    class PlatformServices : IPlatformServices
    {
        readonly UiThread ui;

        public PlatformServices(UiThread ui)
        {
            this.ui = ui;
        }

        public bool IsInvokeRequired => !ui.IsCurrent;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => ui.Post(_ => action(), null);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Large: return 22;
                default: return 18;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));

        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw NotOnThisPhone();

        public Ticker CreateTicker() => throw NotOnThisPhone();

        public string GetHash(string input) => throw NotOnThisPhone();

        public string GetMD5Hash(string input) => throw NotOnThisPhone();

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw NotOnThisPhone();

        public IIsolatedStorageFile GetUserStoreForApplication() => throw NotOnThisPhone();

        public void OpenUriAction(Uri uri) => throw NotOnThisPhone();

        public void QuitApplication() => throw NotOnThisPhone();

        static NotSupportedException NotOnThisPhone() => new NotSupportedException("The phone stand-in has no timers, animations, downloads or browser.");
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
