/*
 * "IsOnline" condition: true when connectivity matches value converted to bool; the operator
 * argument is ignored.
 */
using UnityEngine;

namespace Fenlera
{
    [ConditionIdentifierStub("IsOnline")]
    public class IsOnlineCondition : IConditionEvaluator
    {
        public bool Evaluate(string operatr, object value)
        {
            return ConnectivityHelper.HasInternetConnection == System.Convert.ToBoolean(value);
        }
    }
}
