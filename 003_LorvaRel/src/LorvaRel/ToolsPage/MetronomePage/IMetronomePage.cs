/*
 * Contract for a metronome page that can be told to stop.
 */
namespace LorvaRel.ToolsPage.MetronomePage
{
	public interface IMetronomePage
	{
		void Stop();
	}
}
