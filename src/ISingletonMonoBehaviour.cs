// There are times that we wish to separate the actual MB code from the singleton part
// because there is no existing inheritance we can use.
// Sometimes these objects don't declare their SingletonMonoBehavior implementation
// in order to not limit access
interface ISingletonMonoBehaviour
{
	/// <summary>
	/// The interface has no access modifier, so it is internal to this assembly.
	/// </summary>
	bool isSingletonObject { get; }
}
