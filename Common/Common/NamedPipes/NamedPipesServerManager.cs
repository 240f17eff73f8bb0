using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.Common.NamedPipes
{
    /// <summary>
    /// Waits for the companion tool on the named pipe, reads its messages (one JSON line each,
    /// with the type name) and hands them to the registered actions; a lost connection is waited
    /// for again.
    /// </summary>
    public class NamedPipesServerManager : INamedPipesServerManager
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Objects };

        private readonly List<Tuple<object, Type, Action<NamedPipesMessage>>> _registrations = new List<Tuple<object, Type, Action<NamedPipesMessage>>>();
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();
        private NamedPipeServerStream _pipe;
        private StreamWriter _writer;

        public bool IsConnected => _pipe?.IsConnected ?? false;

        public void Start(string pipeName)
        {
            Task.Run(() => Listen(pipeName, _cancellation.Token));
        }

        public void RegisterForMessages<T>(object recipient, Action<T> action) where T : NamedPipesMessage
        {
            lock (_registrations)
            {
                _registrations.Add(Tuple.Create(recipient, typeof(T), (Action<NamedPipesMessage>)(m => action((T)m))));
            }
        }

        public async Task SendMessage(NamedPipesMessage message, int timeoutMilliseconds)
        {
            StreamWriter writer = _writer;
            if (writer == null)
            {
                return;
            }
            string line = JsonConvert.SerializeObject(message, Settings);
            Task write = writer.WriteLineAsync(line).ContinueWith(_ => writer.FlushAsync()).Unwrap();
            if (await Task.WhenAny(write, Task.Delay(timeoutMilliseconds)) != write)
            {
                throw new TimeoutException("Sending on the named pipe timed out.");
            }
        }

        private async Task Listen(string pipeName, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    using (var pipe = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
                    {
                        _pipe = pipe;
                        await pipe.WaitForConnectionAsync(token);
                        _writer = new StreamWriter(pipe) { AutoFlush = true };
                        var reader = new StreamReader(pipe);
                        string line;
                        while ((line = await reader.ReadLineAsync()) != null)
                        {
                            Dispatch(line);
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    Log.WarnException("Named pipe " + pipeName + " failed.", ex);
                    await Task.Delay(1000);
                }
                finally
                {
                    _writer = null;
                    _pipe = null;
                }
            }
        }

        private void Dispatch(string line)
        {
            NamedPipesMessage message;
            try
            {
                message = JsonConvert.DeserializeObject<NamedPipesMessage>(line, Settings);
            }
            catch (JsonException)
            {
                message = new GenericMessage { Text = line };
            }
            if (message == null)
            {
                return;
            }
            List<Tuple<object, Type, Action<NamedPipesMessage>>> registrations;
            lock (_registrations)
            {
                registrations = new List<Tuple<object, Type, Action<NamedPipesMessage>>>(_registrations);
            }
            foreach (var registration in registrations)
            {
                if (registration.Item2.IsInstanceOfType(message))
                {
                    registration.Item3(message);
                }
            }
        }

        public void UnregisterForMessages(object recipient)
        {
            lock (_registrations)
            {
                _registrations.RemoveAll(r => r.Item1 == recipient);
            }
        }

        public void Stop()
        {
            _cancellation.Cancel();
            _pipe?.Dispose();
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
