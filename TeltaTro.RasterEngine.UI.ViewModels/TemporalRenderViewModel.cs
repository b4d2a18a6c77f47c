/*
 * Temporal render: shows a sequence of rasters one after another, as a film. The player
 * (AnimationPlayer) steps through the frames on a timer, every FrameInterval milliseconds, the first
 * again after the last; CurrentRaster is the raster of the frame shown. Each new frame
 * raises "InValidate" (from the timer's thread) so that the tool reads its properties again.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class TemporalRenderViewModel : ViewModelBase
    {
        public TemporalRenderViewModel(IEnumerable<string> rasterFiles)
        {
            Frames = rasterFiles.ToList();
            // The player gets the frame count once, here, so it stays the same for the life of the
            // tool.
            AnimationPlayer = new AnimationPlayerViewModel(Frames.Count);
            AnimationPlayer.PropertyChanged += (sender, e) =>
            {
                // When playing, this handler runs on the timer's thread, so the view receives
                // these notifications from that thread.
                if (e.PropertyName == "CurrentFrame")
                {
                    NotifyPropertyChanged("CurrentRaster");
                    NotifyPropertyChanged("InValidate");
                }
            };
        }

        public IList<string> Frames { get; private set; }

        [PropertyId("ID_TemporalRender_CurrentRaster")]
        [Category("Category_TemporalRender")]
        public string CurrentRaster
        {
            // With no frames there is no raster to show, so null is returned; otherwise Step keeps
            // CurrentFrame inside the list.
            get { return Frames.Count == 0 ? null : Frames[AnimationPlayer.CurrentFrame]; }
        }

        [PropertyId("ID_TemporalRender_Player")]
        [Category("Category_TemporalRender")]
        public AnimationPlayerViewModel AnimationPlayer { get; private set; }

        protected override string ToolName
        {
            get { return "TemporalRender"; }
        }
    }

    public class AnimationPlayerViewModel : BaseVm
    {
        private readonly Timer _timer;
        private int _currentFrame;
        private bool _isPlaying;

        public AnimationPlayerViewModel(int frameCount)
        {
            FrameCount = frameCount;
            FrameInterval = 1000;
            // A timer made without a due time stays idle until Play arms it; each tick moves one
            // frame forward.
            _timer = new Timer(state => Step(1));
            // Playing needs at least two frames to alternate, while stepping needs only one.
            PlayCommand = new RelayCommand(p => Play(), p => FrameCount > 1);
            StopCommand = new RelayCommand(p => Stop());
            NextCommand = new RelayCommand(p => Step(1), p => FrameCount > 0);
            PreviousCommand = new RelayCommand(p => Step(-1), p => FrameCount > 0);
        }

        public int FrameCount { get; private set; }

        /// <summary>The milliseconds between two frames.</summary>
        public int FrameInterval { get; set; }

        public int CurrentFrame
        {
            get { return _currentFrame; }
            set
            {
                _currentFrame = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsPlaying
        {
            get { return _isPlaying; }
            private set
            {
                _isPlaying = value;
                NotifyPropertyChanged();
            }
        }

        public ICommand PlayCommand { get; private set; }

        public ICommand StopCommand { get; private set; }

        public ICommand NextCommand { get; private set; }

        public ICommand PreviousCommand { get; private set; }

        private void Play()
        {
            IsPlaying = true;
            // The first tick comes one FrameInterval after Play, then one every FrameInterval; a
            // changed interval applies only at the next Play.
            _timer.Change(FrameInterval, FrameInterval);
        }

        private void Stop()
        {
            // Disarming the timer keeps it for a later Play, which arms it again.
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
            IsPlaying = false;
        }

        private void Step(int frames)
        {
            // With no frames the modulo below would divide by zero, so nothing happens.
            if (FrameCount > 0)
            {
                // Adding FrameCount before the second modulo wraps backward steps: with 5 frames,
                // frame 0 and -1 give -1 % 5 = -1, then (-1 + 5) % 5 = 4; forward from 4 gives 5 %
                // 5 = 0.
                CurrentFrame = (((CurrentFrame + frames) % FrameCount) + FrameCount) % FrameCount;
            }
        }
    }
}
