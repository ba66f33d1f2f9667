// Small stand-in for the message bus of the larger program: an in-process bus that hands each
// message to the agents subscribed to its type, and the header through which a command is answered.
using System.Collections.Concurrent;
using System.Collections.Immutable;
using AgentModel.Contract;

namespace MessageBus
{
    public interface IMessageBus
    {
        Task Send(object message);
    }

    /// <summary>
    /// Delivers each message to the agents subscribed to its type; a message nobody subscribes to is
    /// dropped.
    /// </summary>
    public sealed class InProcessMessageBus : IMessageBus
    {
        private readonly ConcurrentDictionary<Type, ImmutableList<IAgent>> _subscribers = new();

        public void Subscribe<T>(IAgent agent)
            => _subscribers.AddOrUpdate(typeof(T), _ => [agent], (_, agents) => agents.Add(agent));

        /// <summary>
        /// Completes when every subscriber has handled the message.
        /// </summary>
        public Task Send(object message)
            => _subscribers.TryGetValue(message.GetType(), out var agents)
                ? Task.WhenAll(agents.Select(agent => agent.Send(message)))
                : Task.CompletedTask;
    }
}

namespace MessageBus.MessageHeaders
{
    /// <summary>
    /// Carried by a command; whoever handles the command answers through it.
    /// </summary>
    public sealed class ReturnHeader<T>
    {
        private readonly IAgent<T> _channel;

        public ReturnHeader(IAgent<T> channel)
        {
            _channel = channel;
        }

        public Task Reply(T message) => _channel.Send(message);
    }
}
