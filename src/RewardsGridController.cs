/*
 * Declares a MonoBehaviour that adds no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using Spitfire;

public class RewardsGridController : MonoBehaviour 
{
}
