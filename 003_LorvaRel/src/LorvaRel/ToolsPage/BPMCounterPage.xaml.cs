/*
 * A tap counter that measures beats per minute. Tapping the start area toggles between stopped and
 * started. Starting runs a countdown, and when it completes the ripple control starts and Start
 * records the reference time. Each ripple tap then calls Counter, which turns the interval since
 * the previous beat into a BPM value and updates a running average. Stopping unhooks the
 * countdown, stops the ripple and calls Reset.
 */
using System;

using Evderix.Enums;

using Framework.Extensions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using XamarinFramework.Controls;

using LorvaRel.Library.Controls;

namespace LorvaRel.ToolsPage
{
    /// <summary>
    /// 计拍器
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BPMCounterPage : BasePage
    {
        #region {BPMCounter}

        /// <summary>
        /// Counts the starting moment plus each counted tap, so the number of measured intervals is
        /// totalCount - 1. Zero means counting has not begun.
        /// </summary>
        int totalCount;

        /// <summary>
        /// Sum of every per-interval BPM; averageBPM divides it by the interval count.
        /// </summary>
        decimal totalBPM;
        decimal averageBPM;
        decimal currentBPM;
        decimal lastBPM;
        decimal changeBPM;
        decimal lastAverage;
        decimal changeAverage;
        /// <summary>
        /// Time of the previous beat, set by Start and by each Counter call.
        /// </summary>
        DateTime lastTime;
        #endregion

        public BPMCounterPage()
        {
            InitializeComponent();

            NavigationBar.CenterText = "计拍器";
            NavigationBar.EnableRight = false;

            // ClassId carries the play state as text, and the tap command tests it to decide
            // whether to start or stop.
            lblState.ClassId = PlayState.Stop.ToString();
            HiddenLoading();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The handlers are added on the first appearance only, so a page shown again still
            // toggles and counts once per tap.
            if (tapStart.GestureRecognizers.Count > 0) return;

            tapStart.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    if (lblState.ClassId == PlayState.Stop.ToString())
                    {
                        lblState.ClassId = PlayState.Start.ToString();
                        lblState.Text = PlayState.Start.GetEnumDesc();

                        countdown.Start();
                        // Removing before adding keeps a single subscription, so repeated starts
                        // don't run Countdown_Complate more than once.
                        countdown.Complate -= Countdown_Complate;
                        countdown.Complate += Countdown_Complate;
                    }
                    else
                    {
                        lblState.Text = PlayState.Stop.GetEnumDesc();
                        lblState.ClassId = PlayState.Stop.ToString();

                        // A countdown still running ends without starting the count.
                        countdown.Complate -= Countdown_Complate;
                        ripple.Stop();
                        this.Reset();
                    }
                })
            });

            ripple.Tapped += (s, e) =>
            {
                this.Counter();
            };
        }

        void Countdown_Complate(object sender, EventArgs e)
        {
            ripple.Start();
            this.Start();
        }

        #region {计算BPM}

        /// <summary>
        /// 启动
        /// </summary>
        void Start()
        {
            txtTotalTime.Start();

            lastTime = DateTime.Now;
            // After Reset this takes totalCount from 0 to 1, so the first tap is measured from
            // here.
            totalCount++;
        }

        /// <summary>
        /// 计算BPM
        /// </summary>
        public void Counter()
        {
            // A tap that lands after a stop (Tapped comes about 400 ms after the tap) is not
            // counted.
            if (totalCount == 0) return;
            var currentTime = DateTime.Now;

            lastBPM = currentBPM;

            var result = currentTime.Subtract(lastTime).TotalMilliseconds;
            // For example, a 500 ms interval gives 1 / 0.5 * 60 = 120 BPM.
            currentBPM = Convert.ToDecimal((1.0 / (result / 1000)) * 60);
            // The change is kept to one decimal: (120 - 115.37) * 10 = 46.3, which rounds to 46,
            // giving 4.6. Decimal Math.Round rounds halves to even.
            changeBPM = Math.Round((currentBPM - lastBPM) * 10) / 10;

            totalCount++;
            totalBPM += currentBPM;

            lastAverage = averageBPM;
            // totalCount is already incremented, so this divides by the tap count. After the first
            // tap the average equals currentBPM.
            averageBPM = totalBPM / (totalCount - 1);
            changeAverage = Math.Round((averageBPM - lastAverage) * 10) / 10;

            lastTime = currentTime;

            // Zero and positive changes get an explicit plus sign.
            if (changeBPM >= 0)
                txtLastBPMDiff.Text = "+" + changeBPM.ToString();
            else
                txtLastBPMDiff.Text = changeBPM.ToString();

            if (changeAverage >= 0)
                txtAvgBPMDiff.Text = "+" + changeAverage.ToString();
            else
                txtAvgBPMDiff.Text = changeAverage.ToString();

            txtAvgBPM.Text = averageBPM.ToString("0.00");
            txtLastBPM.Text = currentBPM.ToString("0.00");
            // The shown hit count includes the starting moment, so it reads 2 after the first tap.
            txtTotalHits.Text = totalCount.ToString();
        }

        /// <summary>
        /// 重置
        /// </summary>
        void Reset()
        {
            totalCount = 0;
            totalBPM = averageBPM = currentBPM = lastBPM = changeBPM = lastAverage = changeAverage = 0;

            txtAvgBPM.Text = txtLastBPM.Text = txtLastBPMDiff.Text = txtAvgBPMDiff.Text = txtTotalHits.Text = "0";
            txtTotalTime.Stop();
        }
        #endregion
    }
}
