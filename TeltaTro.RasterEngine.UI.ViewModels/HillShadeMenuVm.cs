/*
 * The ribbon's hill shade menu: whether the hill shade is applied (IsHillShadeApplied) and the sun
 * azimuths and elevations to choose among (Azimuths, Elevations) for its lights (Settings).
 * Pointing at a choice previews it (OnChangeAzimuth, OnChangeElevation); clicking it applies it
 * (ApplyAzimuthCommand, ApplyElevationCommand); leaving the menu goes back to the sun last applied
 * (ResetToOriginalHillShadeSetting). Opening or closing the menu (TogglePopupCommand) takes the sun
 * standing then as the one applied.
 */
using System;
using System.Windows.Input;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class HillShadeMenuVm : PopupViewModelBase
    {
        private bool _isHillShadeApplied;
        private int _appliedAzimuth;
        private int _appliedElevation;

        public HillShadeMenuVm()
        {
            Settings = new HillShadeSnapshotVm();
            Azimuths = new[] { 0, 45, 90, 135, 180, 225, 270, 315 };
            Elevations = new[] { 15, 30, 45, 60, 75, 90 };
            TogglePopupCommand = new RelayCommand(p => Apply());
            ApplyAzimuthCommand = new RelayCommand(p => { OnChangeAzimuth(p); Apply(); });
            ApplyElevationCommand = new RelayCommand(p => { OnChangeElevation(p); Apply(); });
            Apply();
        }

        public HillShadeSnapshotVm Settings { get; private set; }

        public int[] Azimuths { get; private set; }

        public int[] Elevations { get; private set; }

        public bool IsHillShadeApplied
        {
            get { return _isHillShadeApplied; }
            set
            {
                _isHillShadeApplied = value;
                NotifyPropertyChanged();
            }
        }

        public ICommand TogglePopupCommand { get; private set; }

        public ICommand ApplyAzimuthCommand { get; private set; }

        public ICommand ApplyElevationCommand { get; private set; }

        public void OnChangeAzimuth(object azimuth)
        {
            Settings.SunShadowAzimuth = Convert.ToInt32(azimuth);
        }

        public void OnChangeElevation(object elevation)
        {
            Settings.SunShadowElevation = Convert.ToInt32(elevation);
        }

        public void ResetToOriginalHillShadeSetting()
        {
            Settings.SunShadowAzimuth = _appliedAzimuth;
            Settings.SunShadowElevation = _appliedElevation;
        }

        private void Apply()
        {
            _appliedAzimuth = Settings.SunShadowAzimuth;
            _appliedElevation = Settings.SunShadowElevation;
        }
    }
}
