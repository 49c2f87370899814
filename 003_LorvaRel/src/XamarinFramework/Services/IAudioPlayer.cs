using System;
using System.IO;

namespace XamarinFramework.Services
{
	/// <summary>
	/// 音频播放器接口
	/// </summary>
	public interface IAudioPlayer : IDisposable
	{
		/// <summary>
		/// 音频的长度
		/// </summary>
		double Duration { get; }
		/// <summary>
		/// 当前播放位置
		/// </summary>
		double CurrentPosition { get; }
		/// <summary>
		/// 当前音量
		/// </summary>
		double Volume { get; set; }
		/// <summary>
		/// 立体声左右声道平衡
		/// </summary>
		double Balance { get; set; }
		/// <summary>
		/// 是否正在播放
		/// </summary>
		bool IsPlaying { get; }
		/// <summary>
		/// 是否循环
		/// </summary>
		bool Loop { get; set; }
		/// <summary>
		/// 能否定位播放位置
		/// </summary>
		bool CanSeek { get; }

		/// <summary>
		/// 播放结束
		/// </summary>
		event EventHandler PlaybackEnded;

		/// <summary>
		/// 加载文件
		/// </summary>
		/// <returns>是否加载成功</returns>
		bool Load(Stream audioStream);
		/// <summary>
		/// 加载文件
		/// </summary>
		/// <param name="fileName">文件地址</param>
		/// <returns>是否加载成功</returns>
		bool Load(string fileName);
		/// <summary>
		/// 开始播放
		/// </summary>
		void Play();
		/// <summary>
		/// 暂停播放
		/// </summary>
		void Pause();
		/// <summary>
		/// 停止播放
		/// </summary>
		void Stop();
		/// <summary>
		/// 修改播放位置
		/// </summary>
		void Seek(double position);

		/// <summary>
		/// 自定义模型
		/// </summary>
		IAudioPlayer Instance { get; }

	}
}
