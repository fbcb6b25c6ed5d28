public partial class ResourceManager
{
	/// <summary>
	/// Forgets the named resources, so GetResource returns null for them until they are loaded again.
	/// </summary>
	private void FreeResourcesInst(string[] resourcesNames)
	{
		foreach (string resourceName in resourcesNames)
		{
			resources.Remove(resourceName);
		}
	}
}
