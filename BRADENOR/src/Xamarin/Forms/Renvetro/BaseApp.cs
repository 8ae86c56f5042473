using System;
using Ninject;
using Xamarin.Forms;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Forms.Renvetro {

    /// <summary>
    /// Base application that owns the Ninject kernel and queues work posted while the app is in the
    /// background.
    /// </summary>
    public abstract class BaseApp : Application {

        public static BaseApp CurrentApp {
            // Throws an invalid cast if the running Application does not derive from BaseApp.
            get { return (BaseApp)Application.Current; }
        }

        public IKernel Kernel { get; private set; }

        protected BaseApp() {

            // Extensions are not loaded, so only modules bound explicitly on this kernel are
            // available.
            Kernel = new StandardKernel (new NinjectSettings { LoadExtensions = false });
        }

        public abstract Page GetMainPage();


        /// <summary>
        /// Starts as true, so actions posted before OnStart run at once.
        /// </summary>
        private bool mIsForeground = true;

        public bool IsForeground {
            get { return mIsForeground; }
            set {
                if (value != mIsForeground) {
                    mIsForeground = value;
                    OnPropertyChanged("IsForeground");
                }
            }
        }

        private List<IPostRunnable> foregroundActions = new List<IPostRunnable>();

        protected override void OnSleep() {
            base.OnSleep();

            IsForeground = false;
        }

        protected override async void OnResume() {
            base.OnResume();

            IsForeground = true;
            await ExecuteForegroundActions();
        }

        protected override async void OnStart() {
            base.OnStart();

            IsForeground = true;
            await ExecuteForegroundActions();
        }

        /// <summary>
        /// Executes action immediatelly if app is in the foreground.
        /// If app is in the background, the action will be executed as it goes to the foreground.
        /// If app already in the foreground, the action will be executed immediatelly.
        /// </summary>
        /// <returns>The post foreground action.</returns>
        public async Task<T> PostForegroundAction<T>(Func<Task<T>> action) {
            if (IsForeground) {
                return await action();
            }
            else {
                // The caller awaits this task until the queued action finishes after the app
                // returns to the foreground.
                var tcs = new TaskCompletionSource<T>();
                foregroundActions.Add(new PostFuncRunnable<T>(tcs, action));
                return await tcs.Task;
            }
        }

        public Task PostForegroundAction(Func<Task> action) {
            if (IsForeground) {
                return action();
            }
            else {
                // The inner Task is unwrapped, so awaiting it resumes when the action has finished
                // and observes its failure.
                var tcs = new TaskCompletionSource<Task>();
                foregroundActions.Add(new PostActionRunnable(tcs, action));
                return tcs.Task.Unwrap();
            }
        }

        private async Task ExecuteForegroundActions() {
            // The queue is drained on the main thread. Each entry is removed only after Execute
            // returns, so an exception there leaves it at the head of the list.
            Device.BeginInvokeOnMainThread(() => {
                while (foregroundActions.Count > 0) {
                    foregroundActions[0].Execute();
                    foregroundActions.RemoveAt(0);
                }
            });

           
        }

        interface IPostRunnable {

            void Execute();

        }

        class PostActionRunnable : IPostRunnable {

            Func<Task> action;
            TaskCompletionSource<Task> taskCompletionSource;

            public PostActionRunnable(TaskCompletionSource<Task> taskCompletionSource, Func<Task> action) {
                this.action = action;
                this.taskCompletionSource = taskCompletionSource;
            }

            void IPostRunnable.Execute() {
                // The result is the action's own Task, which PostForegroundAction unwraps.
                taskCompletionSource.SetResult(action());
            }
        }

        class PostFuncRunnable<T> : IPostRunnable {

            TaskCompletionSource<T> taskCompletionSource;
            Func<Task<T>> action;

            public PostFuncRunnable(TaskCompletionSource<T> taskCompletionSource, Func<Task<T>> action) {
                this.taskCompletionSource = taskCompletionSource;
                this.action = action;
            }

            async void IPostRunnable.Execute() {
                // async void: an exception from the action is set on the completion source, so the
                // awaiting caller observes it instead of the main thread.
                try {
                    taskCompletionSource.SetResult(await action());
                }
                catch (Exception e) {
                    taskCompletionSource.SetException(e);
                }
            }
        }

        public virtual void ReceivedLocalNotification(string parameter) {
        }

        public virtual void ReceivedRemoteNotification(Dictionary<string, string> parameters) {
        }

    }

}
