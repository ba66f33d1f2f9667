/*
 * Domain event carrying the source code text of a stored program.
 */
using AgentModel;

namespace Application.Messages.ProjectTree;

public class ProgramStored : DomainEvent
{
    public ProgramStored(string sourceCode)
    {
        SourceCode = sourceCode;
    }

    public string SourceCode { get; }
}
