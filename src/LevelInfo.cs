/*
 * Abstract level counter. SetLevel stores the level, runs the subclass's ProcessLevels, then fires
 * LevelChangedEvent. IncrementLevel goes through SetLevel and afterwards fires
 * OnLevelIncrementEvent with the step.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public abstract class LevelInfo
{
	public ObscuredInt CurrentLevel;
	public LevelIncremented OnLevelIncrementEvent;
	public LevelChanged LevelChangedEvent;

	public delegate void LevelChanged();

	public delegate void LevelIncremented(int amount);

	public virtual void IncrementLevel(int levelsToIncrement = 1)
	{
		// An increment therefore fires LevelChangedEvent before OnLevelIncrementEvent.
		SetLevel( CurrentLevel + levelsToIncrement );
		if (OnLevelIncrementEvent != null)
		{
			OnLevelIncrementEvent.Invoke(levelsToIncrement);
		}
	}

	public virtual void SetLevel(int curLevel)
	{
		CurrentLevel = curLevel;
		ProcessLevels();
		if (LevelChangedEvent != null)
		{
			LevelChangedEvent.Invoke();
		}
	}

	public abstract void ProcessLevels();
}
