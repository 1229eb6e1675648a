/*
 * Holds one condition read from JSON as an identifier, an operator and a value. On the first check
 * it scans every loaded type for a ConditionIdentifierStubAttribute whose identifier equals the
 * stored one, creates that type, and keeps it as the evaluator. It then passes the operator and
 * value to that evaluator's Evaluate.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace Fenlera
{
	[System.Serializable]
    public class ConditionConfig
    {
        [JsonProperty("Identifier")]
        private string m_identifierStr;

        [JsonProperty("Operator")]
        private string m_operator;

        [JsonProperty("Value")]
        private object m_value;

        private IConditionEvaluator m_conditionToEvaluate;

        /// <summary>
        /// The type scan runs once per instance; if nothing matched, the flag still prevents a
        /// rescan, and every later call returns false.
        /// </summary>
        private bool m_hasCheckedAssemblies;

        public bool HasMetCondition()
        {
            if(!m_hasCheckedAssemblies)
            {
                bool foundInAssembly = false;

                var assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
                foreach(var assembly in assemblies)
                {
                    var types = assembly.GetTypes();
                    foreach(var type in types)
                    {
                        var attributeList = type.GetCustomAttributes(typeof(ConditionIdentifierStubAttribute), 
                                                                    false);

                        if(attributeList != null && attributeList.Length > 0)
                        {
                            foreach(var conditionIdentifierStubAttr 
                                in attributeList)
                            {
                                var identifier = ((ConditionIdentifierStubAttribute)
                                                    conditionIdentifierStubAttr).GetIdentifier();
                                // Plain string equality, so the match is case sensitive; the first
                                // matching type found wins.
                                if(identifier == m_identifierStr)
                                {
                                    // Activator.CreateInstance needs a parameterless constructor;
                                    // if the type does not implement IConditionEvaluator, the cast
                                    // yields null, the search still stops, and the condition reads
                                    // false.
                                    m_conditionToEvaluate = 
                                        Activator.CreateInstance(type) as IConditionEvaluator;

                                    foundInAssembly = true;

                                    break;
                                }
                            }
                        }

                        if(foundInAssembly)
                        {
                            break;
                        }
                    }

                    if(foundInAssembly)
                    {
                        break;
                    }
                }

                m_hasCheckedAssemblies = true;
            }

            // An unknown identifier makes the condition false rather than throwing an exception.
            return m_conditionToEvaluate != null && 
                    m_conditionToEvaluate.Evaluate(m_operator, m_value);
        }
    }
}
