/// <summary>
/// A visualizer object that reacts to a trigger with the current and previous values and their difference.
/// </summary>
public interface IVisTriggerTarget {
	void OnTriggered(float current, float previous, float difference, float adjustedDifference);
}
