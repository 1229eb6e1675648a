namespace Fenlera
{
	/// <summary>
	/// Instead of using System.IComparable to compare objects by their value
	/// which is potentially harmful, use this interface which encapsulates
	/// an implementation easy to expand on without the risk of just randomly
	/// breaking other implementations
	/// </summary>
	public interface IConditionEvaluator
	{
		/// <summary>
		/// Evaluate a condition given an operator and a parameter.
		/// </summary>
		bool Evaluate( string operatr, object value );
	}
}
