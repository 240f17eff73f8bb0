// Stand-in for Topshelf's host configurator: keeps the service's settings and runs it as a console program.
using System;
using System.Threading;
using Topshelf.ServiceConfigurators;

namespace Topshelf
{
    public class HostConfigurator
    {
        private Action _start;
        private Action _stop;
        private string _serviceName;
        private string _displayName;
        private string _description;
        private string _account;

        public void Service<T>(Action<ServiceConfigurator<T>> configureCallback) where T : class
        {
            var serviceConfigurator = new ServiceConfigurator<T>();
            configureCallback(serviceConfigurator);
            _start = serviceConfigurator.Start;
            _stop = serviceConfigurator.Stop;
        }

        public void RunAsLocalSystem()
        {
            _account = "LocalSystem";
        }

        public void SetServiceName(string name)
        {
            _serviceName = name;
        }

        public void SetDescription(string description)
        {
            _description = description;
        }

        public void SetDisplayName(string name)
        {
            _displayName = name;
        }

        /// <summary>
        /// Recovery only applies to an installed Windows service; the console run records nothing of it.
        /// </summary>
        public void EnableServiceRecovery(Action<ServiceRecoveryConfigurator> configureCallback)
        {
            configureCallback(new ServiceRecoveryConfigurator());
        }

        internal void Run()
        {
            if (_start == null)
            {
                throw new InvalidOperationException("No service was configured.");
            }

            var stopRequested = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stopRequested.Set();
            };

            Console.WriteLine("{0} ({1}): {2}", _displayName, _serviceName, _description);
            Console.WriteLine("Running as a console program instead of as {0}; press Ctrl+C or end the input to stop.", _account ?? "a service");
            _start();

            var inputWatcher = new Thread(() =>
            {
                while (Console.In.ReadLine() != null)
                {
                }
                stopRequested.Set();
            }) { IsBackground = true, Name = "Topshelf input" };
            inputWatcher.Start();

            stopRequested.WaitOne();
            Console.WriteLine("Stopping {0}.", _serviceName);
            _stop?.Invoke();
        }
    }
}
