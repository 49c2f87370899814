using Xamarin.Forms;

namespace XamarinFramework.Services
{
	/// <summary>
	/// 滑动回调: x and y are the pan offsets of the report
	/// </summary>
	public interface ISwipeCallBack
	{
		void onLeftSwipe(View view, double x, double y);
		void onRightSwipe(View view, double x, double y);
		void onTopSwipe(View view, double x, double y);
		void onBottomSwipe(View view, double x, double y);
		void onNothingSwiped(View view, double x, double y);
	}

	/// <summary>
	/// 滑动监听: a pan on the view is reported to the callback by its main direction. With
	/// IsRealTime each move is reported as it happens, with the offset since the last report;
	/// otherwise the whole pan is reported once it ends.
	/// </summary>
	public class SwipeListener
	{
		readonly View view;
		readonly ISwipeCallBack callBack;
		double lastX, lastY;

		public bool IsRealTime { get; set; }

		public SwipeListener(View view, ISwipeCallBack callBack)
		{
			this.view = view;
			this.callBack = callBack;
			var pan = new PanGestureRecognizer();
			pan.PanUpdated += OnPanUpdated;
			view.GestureRecognizers.Add(pan);
		}

		void OnPanUpdated(object sender, PanUpdatedEventArgs e)
		{
			switch (e.StatusType)
			{
				case GestureStatus.Started:
					lastX = lastY = 0;
					break;
				case GestureStatus.Running:
					if (IsRealTime)
						Report(e.TotalX - lastX, e.TotalY - lastY);
					lastX = e.TotalX;
					lastY = e.TotalY;
					break;
				case GestureStatus.Completed:
					if (!IsRealTime)
						Report(lastX, lastY);
					break;
			}
		}

		void Report(double x, double y)
		{
			if (x == 0 && y == 0)
				callBack.onNothingSwiped(view, x, y);
			else if (System.Math.Abs(y) >= System.Math.Abs(x))
			{
				if (y > 0) callBack.onBottomSwipe(view, x, y);
				else callBack.onTopSwipe(view, x, y);
			}
			else if (x > 0) callBack.onRightSwipe(view, x, y);
			else callBack.onLeftSwipe(view, x, y);
		}
	}
}
