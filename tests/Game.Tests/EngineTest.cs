using System;
using System.IO;
using UnityEngine;

/// <summary>
/// An empty engine in a fresh data folder (PlayerPrefs, the device's files) for each test, both
/// cleared at the end. The engine's state is static, so these tests share the "Engine" collection.
/// </summary>
public abstract class EngineTest : IDisposable
{
	readonly string m_dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected EngineTest()
	{
		System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", m_dataDir);
		EngineLoop.Reset();
	}

	public virtual void Dispose()
	{
		EngineLoop.Reset();
		System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
		if (Directory.Exists(m_dataDir))
			Directory.Delete(m_dataDir, true);
	}
}
