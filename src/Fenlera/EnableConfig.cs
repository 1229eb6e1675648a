/*
 * Pairs an on/off flag with conditions that must all hold for the feature to count as enabled.
 */
using System;
using UnityEngine;

namespace Fenlera
{
	[System.Serializable]
	public class EnableConfig
	{
		public bool Enabled;

		public ConditionConfig[] Conditions;

		/// <summary>
		/// Only null counts as having no conditions; an empty array still passes, because the loop
		/// below then returns true.
		/// </summary>
		public bool HasConditons
		{
			get { return Conditions != null; }
		}

		public bool HasMetConditions
		{
			get
			{
				bool hasMetAllConditions = true;

				foreach (var condition in Conditions)
				{
					// The &= operator does not short-circuit, so every condition is evaluated, and
					// runs its first-time lookup, even after one fails.
					hasMetAllConditions &= condition.HasMetCondition();
				}

				return hasMetAllConditions;
			}
		}

		public bool IsEnabledAndHasMetConditions
		{
			// When Enabled is false, the result is false and no condition is evaluated.
			get { return Enabled && (!HasConditons || HasMetConditions); }
		}
	}
}
