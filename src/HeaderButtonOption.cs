/*
 * Explicit values keep each option's number fixed if members are reordered, which matters because
 * Unity serializes enums by value.
 */
using DavinciConnector;
using UnityEngine;
using UnityEngine.UI;

/** An enum representing different header button options. */
public enum HeaderButtonOption
{
	Back = 0,
	Store = 1,
	Settings = 2,
	Done = 3,
	Next = 4,
	Save = 5,
	Chat = 6,
	Language = 7,
	Time = 8,
	InkGained = 9,
    PracticeDone = 10,
}
