/// <summary>
/// Declares an empty internal class whose only member is a parameterless constructor.
/// </summary>
internal class resfinder
{
	public resfinder()
	{
	}
}
