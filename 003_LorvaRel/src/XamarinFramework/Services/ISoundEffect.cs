namespace XamarinFramework.Services
{
	/// <summary>
	/// 音效播放: raw 16-bit mono PCM at 44.1 kHz, looped while IsLoop
	/// </summary>
	public interface ISoundEffect
	{
		bool IsLoop { get; set; }

		void Play(byte[] pcm);

		void Stop();
	}
}
