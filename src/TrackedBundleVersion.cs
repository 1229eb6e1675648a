/*
 * Records each released version as a static field built from a version string and a number that
 * rises by one per release. A single shared instance lists them oldest first in history and marks
 * the newest as current, which the static properties expose with a fixed Android build code.
 */
using System.Collections;
using UnityEngine;

public class TrackedBundleVersion
{
	public static readonly string bundleIdentifier = "com.examplestudio.rumble";

	public static readonly TrackedBundleVersionInfo Version_2_0_8 = new TrackedBundleVersionInfo("2.0.8", 0);

	public static readonly TrackedBundleVersionInfo Version_2_0_9 = new TrackedBundleVersionInfo("2.0.9", 1);

	public static readonly TrackedBundleVersionInfo Version_2_0_10 = new TrackedBundleVersionInfo("2.0.10", 2);

	public static readonly TrackedBundleVersionInfo Version_2_0_11 = new TrackedBundleVersionInfo("2.0.11", 3);

	public static readonly TrackedBundleVersionInfo Version_2_0_12 = new TrackedBundleVersionInfo("2.0.12", 4);

	public static readonly TrackedBundleVersionInfo Version_2_0_13 = new TrackedBundleVersionInfo("2.0.13", 5);

	public static readonly TrackedBundleVersionInfo Version_2_0_14 = new TrackedBundleVersionInfo("2.0.14", 6);

	public static readonly TrackedBundleVersionInfo Version_2_0_15 = new TrackedBundleVersionInfo("2.0.15", 7);

	public static readonly TrackedBundleVersionInfo Version_2_0_16 = new TrackedBundleVersionInfo("2.0.16", 8);

	public static readonly TrackedBundleVersionInfo Version_2_1_0 = new TrackedBundleVersionInfo("2.1.0", 9);

	public static readonly TrackedBundleVersionInfo Version_2_1_1 = new TrackedBundleVersionInfo("2.1.1", 10);

	public static readonly TrackedBundleVersionInfo Version_2_1_2 = new TrackedBundleVersionInfo("2.1.2", 11);

	public ArrayList history = new ArrayList();

	public TrackedBundleVersionInfo current = Version_2_1_2;

	/// <summary>
	/// Declared after the version fields because static initializers run in text order and the
	/// constructor reads those fields; declared earlier, history would hold nulls.
	/// </summary>
	public static readonly TrackedBundleVersion Instance = new TrackedBundleVersion();

	public static TrackedBundleVersionInfo Current => Instance.current;

	/// <summary>
	/// This value is fixed and not derived from current, so a new release must change it
	/// separately.
	/// </summary>
	public static int CurrentAndroidBundleVersionCode => 15000037;

	public TrackedBundleVersion()
	{
		history.Add(Version_2_0_8);
		history.Add(Version_2_0_9);
		history.Add(Version_2_0_10);
		history.Add(Version_2_0_11);
		history.Add(Version_2_0_12);
		history.Add(Version_2_0_13);
		history.Add(Version_2_0_14);
		history.Add(Version_2_0_15);
		history.Add(Version_2_0_16);
		history.Add(Version_2_1_0);
		history.Add(Version_2_1_1);
		// Adds Version_2_1_2, because the initializer for current runs before this constructor
		// body; changing current also changes this last entry.
		history.Add(current);
	}
}
