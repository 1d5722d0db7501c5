namespace MelbeNix
{
	/// <summary>
	/// Needs to be implemented by container owners to support relative path referencing.
	/// </summary>
	public interface IAbsolutePathProvider
	{
		/// <summary>
		/// Turns a file name relative to the owner into an absolute path.
		/// </summary>
		string GetAbsolutePath(string fileName);
	}
}
