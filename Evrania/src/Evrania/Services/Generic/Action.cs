namespace Evrania.Services.Generic
{
	/// <summary>
	/// A method with no parameters and no result (used by GenericUtils.TryFinallyChain).
	/// </summary>
	public delegate void Action();
}
