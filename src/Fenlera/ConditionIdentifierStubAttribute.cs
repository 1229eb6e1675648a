using System;

namespace Fenlera
{
    /// <summary>
    /// This attribute is meant to use as a 'stub'. This class is present only to avoid 
    /// compiler errors when reflection is used in runtime in Classes inheriting IConditionEvaluator.
    /// Defining this class is needed since a 'type' is required to be used in the AttributeHelper.GetAttribute call.
    /// 
    /// Derived classes grab the identifier as defined through reflection in the implementing class instead of
    /// using the identifier defined here. For example in your custom condition class:
    /// 
    /// [ConditionIdentifierStub("Name")]                       // this stub is used to bypass compiler error 
    /// public class YourCondition : IConditionEvaluator        // used reflection to grab and cache this attribute
    /// {                                                       
    ///     public bool Evaluate(string operatr, object value)
    ///     {
    ///     }
    /// }
    /// </summary>
    public class ConditionIdentifierStubAttribute : Attribute
    {
        /// <summary>
        /// Holds the identifier passed in the attribute's constructor argument.
        /// </summary>
        readonly string m_identifier;

        public ConditionIdentifierStubAttribute(string identifier)
        {
            m_identifier = identifier;
        }

        /// <summary>
        /// Exposed so reflection can read the condition name from a class carrying this attribute.
        /// </summary>
        public string GetIdentifier()
        {
            return m_identifier;
        }
    }
}
