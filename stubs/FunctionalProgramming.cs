// Small stand-in for the functional helpers of the larger program (Option, FList, Unit and the
// task extensions the services chain with), written from their callers in this project.
using System.Collections;

namespace FunctionalProgramming;

/// <summary>
/// The type with a single value, for an option that only says whether something is there.
/// </summary>
public readonly struct Unit { }

/// <summary>
/// A value that is either there (some) or not (none).
/// </summary>
public readonly struct Option<T>
{
    private readonly T _value;
    private readonly bool _isSome;

    internal Option(T value)
    {
        _value = value;
        _isSome = true;
    }

    public Option<T> Where(Func<T, bool> predicate) => _isSome && predicate(_value) ? this : default;

    public Option<R> Map<R>(Func<T, R> map) => _isSome ? new Option<R>(map(_value)) : default;

    public T GetOrElse(Func<T> orElse) => _isSome ? _value : orElse();

    public Option<T> OrElse(Func<Option<T>> orElse) => _isSome ? this : orElse();

    public R Match<R>(Func<T, R> some, Func<R> none) => _isSome ? some(_value) : none();

    /// <summary>
    /// Awaits the action only when there is a value, then gives the option back.
    /// </summary>
    public async Task<Option<T>> Tap(Func<T, Task> action)
    {
        if (_isSome)
            await action(_value);
        return this;
    }
}

public static class Prelude
{
    public static Option<T> Some<T>(T value) => new(value);

    public static Option<Unit> Some() => Some(default(Unit));
}

public static class OptionExtensions
{
    public static Option<T> Some<T>(this T value) => Prelude.Some(value);

    /// <summary>
    /// Null gives none.
    /// </summary>
    public static Option<T> AsOption<T>(this T? value) where T : class => value is null ? default : Prelude.Some(value);

    public static Task<Option<T>> AsTask<T>(this Option<T> option) => Task.FromResult(option);

    public static async Task<Option<T>> Tap<T>(this Task<Option<T>> option, Func<T, Task> action)
        => await (await option).Tap(action);

    public static async Task IfElse<T>(this Task<Option<T>> option, Func<T, bool> predicate,
        Func<T, Task> whenTrue, Func<T, Task> whenFalse)
        => await (await option).Match(value => predicate(value) ? whenTrue(value) : whenFalse(value),
            () => Task.CompletedTask);

    /// <summary>
    /// Runs the next step once the task has completed.
    /// </summary>
    public static async Task SelectMany(this Task task, Func<Task> next)
    {
        await task;
        await next();
    }
}

/// <summary>
/// An immutable list.
/// </summary>
public sealed class FList<T> : IEnumerable<T>
{
    private readonly T[] _items;

    internal FList(T[] items) => _items = items;

    public bool IsEmpty => _items.Length == 0;

    /// <summary>
    /// Runs the action for each item in turn; the task completes when every item's task has.
    /// </summary>
    public async Task ForEach(Func<T, Task> action)
    {
        foreach (var item in _items)
            await action(item);
    }

    public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)_items).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public static class FList
{
    public static FList<T> Of<T>(params T[] items) => new((T[])items.Clone());
}
