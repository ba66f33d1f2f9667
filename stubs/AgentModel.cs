// Small stand-in for the agent model of the larger program: agents that take messages by type,
// one-message return channels, and the contracts the services are written against.
using AgentModel.Contract;
using MessageBus.MessageHeaders;

namespace AgentModel.Contract
{
    public interface IAgent
    {
        Task Send(object message);
    }

    public interface IAgent<in T>
    {
        Task Send(T message);
    }

    /// <summary>
    /// An agent that also answers a question at once.
    /// </summary>
    public interface IReplyAgent : IAgent
    {
        /// <summary>
        /// The agent's reply, null when it gives none.
        /// </summary>
        T? Ask<T>(object message) where T : class;
    }

    public interface IReturnAddress
    {
        IAgent<T> CreateSingleMessageChannel<T>(Func<T, Task> handler);

        ReturnHeader<T> CreateHeader<T>(IAgent<T> channel);
    }
}

namespace AgentModel.Messages
{
    /// <summary>
    /// A message that carries a header, through which its answer finds its way back.
    /// </summary>
    public abstract class Message<THeader>
    {
        protected Message(THeader header)
        {
            Header = header;
        }

        public THeader Header { get; }
    }
}

namespace AgentModel
{
    /// <summary>
    /// An agent that runs the handler registered for a message's type. A handler's exception goes to
    /// the error handler and is not rethrown.
    /// </summary>
    public abstract class BaseAgent : IAgent
    {
        private readonly Dictionary<Type, Func<object, Task>> _handlers = new();
        private readonly IAgent<Exception> _errorHandler;
        private readonly IAgent<LogMessage>? _logger;
        private readonly TaskScheduler _taskScheduler;
        private readonly SemaphoreSlim? _oneAtATime;

        /// <param name="oneAtATime">When true, a message waits until the handler of the one before has
        /// finished.</param>
        protected BaseAgent(IAgent<Exception> errorHandler, IAgent<LogMessage>? logger,
            TaskScheduler? taskScheduler, bool oneAtATime)
        {
            _errorHandler = errorHandler;
            _logger = logger;
            _taskScheduler = taskScheduler ?? TaskScheduler.Default;
            _oneAtATime = oneAtATime ? new SemaphoreSlim(1) : null;
        }

        protected void RegisterHandler<T>(Func<T, Task> handler)
            => _handlers[typeof(T)] = message => handler((T)message);

        /// <summary>
        /// Completes when the handler has; a message with no handler is reported to the logger.
        /// </summary>
        public async Task Send(object message)
        {
            if (!_handlers.TryGetValue(message.GetType(), out var handler))
            {
                if (_logger != null)
                    await _logger.Send(new LogMessage($"{GetType().Name} has no handler for {message.GetType().Name}"));
                return;
            }

            if (_oneAtATime != null)
                await _oneAtATime.WaitAsync();
            try
            {
                await Task.Factory.StartNew(() => handler(message), CancellationToken.None,
                    TaskCreationOptions.DenyChildAttach, _taskScheduler).Unwrap();
            }
            catch (Exception e)
            {
                await _errorHandler.Send(e);
            }
            finally
            {
                _oneAtATime?.Release();
            }
        }
    }

    /// <summary>
    /// An agent that can also be addressed by its main message type.
    /// </summary>
    public abstract class BaseAgent<T> : BaseAgent, IAgent<T>
    {
        protected BaseAgent(IAgent<Exception> errorHandler, IAgent<LogMessage>? logger,
            TaskScheduler? taskScheduler, bool oneAtATime)
            : base(errorHandler, logger, taskScheduler, oneAtATime)
        {
        }

        Task IAgent<T>.Send(T message) => Send(message!);
    }

    /// <summary>
    /// Runs its action once, on the count-th signal.
    /// </summary>
    public sealed class Trigger
    {
        private readonly Func<Task> _action;
        private int _remaining;

        private Trigger(int count, Func<Task> action)
        {
            _remaining = count;
            _action = action;
        }

        public static Trigger CreateByCount(int count, Func<Task> action) => new(count, action);

        public Task Signal() => Interlocked.Decrement(ref _remaining) == 0 ? _action() : Task.CompletedTask;
    }

    public abstract class DomainEvent { }

    public sealed class LogMessage
    {
        public LogMessage(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }

    /// <summary>
    /// In-process return address: a header sends the answer straight into its channel.
    /// </summary>
    public sealed class ReturnAddress : IReturnAddress
    {
        public IAgent<T> CreateSingleMessageChannel<T>(Func<T, Task> handler) => new SingleMessageChannel<T>(handler);

        public ReturnHeader<T> CreateHeader<T>(IAgent<T> channel) => new(channel);

        /// <summary>
        /// Hands the first message it gets to its handler and drops any later one.
        /// </summary>
        private sealed class SingleMessageChannel<T> : IAgent<T>
        {
            private Func<T, Task>? _handler;

            public SingleMessageChannel(Func<T, Task> handler)
            {
                _handler = handler;
            }

            public Task Send(T message) => Interlocked.Exchange(ref _handler, null)?.Invoke(message) ?? Task.CompletedTask;
        }
    }
}
