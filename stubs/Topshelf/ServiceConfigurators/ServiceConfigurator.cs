// Stand-in for Topshelf's service configurator: how the service is created, started and stopped.
using System;

namespace Topshelf.ServiceConfigurators
{
    public class ServiceConfigurator<T> where T : class
    {
        private Func<T> _factory;
        private Action<T> _whenStarted;
        private Action<T> _whenStopped;
        private T _service;

        public void ConstructUsing(Func<T> factory)
        {
            _factory = factory;
        }

        public void WhenStarted(Action<T> start)
        {
            _whenStarted = start;
        }

        public void WhenStopped(Action<T> stop)
        {
            _whenStopped = stop;
        }

        internal void Start()
        {
            _service = _service ?? _factory();
            _whenStarted?.Invoke(_service);
        }

        internal void Stop()
        {
            if (_service != null)
            {
                _whenStopped?.Invoke(_service);
            }
        }
    }
}
