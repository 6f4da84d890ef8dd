/// <summary>
/// Adds a typed, readable and settable ReplaceType property to IJsonReplaceTypeBase.
/// </summary>
public interface IJsonReplaceType<T> : IJsonReplaceTypeBase
{
	T ReplaceType { get; set; }
}
