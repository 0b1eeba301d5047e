namespace MelmeNia.Forms
{
	/// <summary>
	/// Shows the progress of a background work: a number of steps, each step, then the end.
	/// </summary>
	public interface IProgressSink
	{
		void ProgressBegin(int i_nStepsCount);
		void ProgressStep();
		void ProgressEnd();
	}
}
