/*
 * Ninject constraint that selects a binding only when its metadata, keyed by the full type name of
 * this attribute, holds the matching InjectingAgentType.
 */
using Ninject.Planning.Bindings;

namespace Application;

using Ninject;

public class InjectAgentAttribute : ConstraintAttribute
{
  private readonly InjectingAgentType _agentType;

  public InjectAgentAttribute(InjectingAgentType agentType)
  {
    _agentType = agentType;
  }

  public override bool Matches(IBindingMetadata metadata)
  {
    // Bindings that lack the key are rejected before Get is called.
    return metadata.Has(GetType().FullName!) && metadata.Get<InjectingAgentType>(GetType().FullName!) == _agentType;
  }
}
