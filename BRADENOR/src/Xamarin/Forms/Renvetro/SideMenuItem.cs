/*
 * Holds the bindable state of one side-menu entry: caption, icon, selected and busy flags, and
 * either an Action to run or a factory for the view model to show. Each setter raises a change
 * notification only when the new value differs, so setting the same value again causes no UI
 * update. SideMenuViewModelBase.ShowMenuItem checks Action first and falls back to ViewModel.
 */
using Xamarin.Forms.Renvetro.ViewModels;

namespace Xamarin.Forms.Renvetro {

    public class SideMenuItem : ExtendedBindableObject {

        private string mCaption;

        private bool mIsSelected;

        private ImageSource mIcon;

        private bool mIsBusy;

        /// <summary>
        /// Stored as a factory, not an instance. ShowMenuItem invokes it each time the item is
        /// shown.
        /// </summary>
        private System.Func<ViewModelBase> mViewModel;

        private System.Action mAction;

        /// <summary>
        /// Always true here; subclasses can override it to hide an item.
        /// </summary>
        public virtual bool IsVisible { get { return true; } }

        public string Caption {
            set {
                if (value != mCaption) {
                    mCaption = value;
                    OnPropertyChanged("Caption");
                }
            }
            get { return mCaption; }
        }

        public bool IsSelected {
            get { return mIsSelected; }
            set {
                if (value != mIsSelected) {
                    mIsSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public ImageSource Icon {
            get { return mIcon; }
            set {
                if (value != mIcon) {
                    mIcon = value;
                    OnPropertyChanged("Icon");
                }
            }
        }

        public bool IsBusy {
            get { return mIsBusy; }
            set {
                if (value != mIsBusy) {
                    mIsBusy = value;
                    OnPropertyChanged("IsBusy");
                }
            }
        }

        public System.Func<ViewModelBase> ViewModel {
            get { return mViewModel; }
            set {
                if (value != mViewModel) {
                    mViewModel = value;
                    OnPropertyChanged("ViewModel");
                }
            }
        }

        public System.Action Action {
            get { return mAction; }
            set {
                if (value != mAction) {
                    mAction = value;
                    OnPropertyChanged("Action");
                }
            }
        }

    }

}
