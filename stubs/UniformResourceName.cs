// Small stand-in for the URN type of the larger program.
namespace UniformResourceName;

public sealed class Urn
{
    private readonly string _text;

    /// <param name="text">The name, starting with "urn:".</param>
    public Urn(string text)
    {
        if (!text.StartsWith("urn:", StringComparison.OrdinalIgnoreCase))
            throw new ArgumentException($"Not a URN: {text}", nameof(text));
        _text = text;
    }

    public override string ToString() => _text;
}
