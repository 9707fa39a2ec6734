/*
 * Runs the login flow by switching child panels inside grdContent. LoginUC is shown at
 * construction, while ForgotPasswordUC, CreateNewPasswordUC and a RegisterPopupUC are created on
 * first need and reused afterwards. The children report back through delegates or Tap events, and
 * the handlers here toggle which child grid is visible. A finished login sets App.IsLoggedIn,
 * raises this control's bubbling Tap event and collapses the popup.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for LoginSystemPopupUC.xaml
    /// </summary>
    public partial class LoginSystemPopupUC : UserControl
    {
        /// <summary>
        /// Each child panel is held once so repeat visits reuse the same instance and its
        /// subscriptions.
        /// </summary>
        LoginUC LoginUC
        {
            get;
            set;
        }

        ForgotPasswordUC ForgotPasswordUC
        {
            get;
            set;
        }

        CreateNewPasswordUC CreateNewPasswordUC
        {
            get;
            set;
        }

        RegisterPopupUC RegisterPopup
        {
            get;
            set;
        }

        /// <summary>
        /// Minimum event
        /// </summary>
        public static readonly RoutedEvent TapEvent = EventManager.RegisterRoutedEvent("Tap", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(LoginSystemPopupUC));

        /// <summary>
        /// Add our own event for this user control
        /// </summary>
        public event RoutedEventHandler Tap
        {
            // Handlers are stored in the routed-event system, so listeners on parent elements also
            // receive Tap as it bubbles up.
            add { AddHandler(TapEvent, value); }
            remove { RemoveHandler(TapEvent, value); }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public LoginSystemPopupUC()
        {
            InitializeComponent();
            // In the constructor this is always null, so the login panel is always created and
            // shown here.
            if (LoginUC == null)
            {
                LoginUC = new LoginUC();
                LoginUC.loginUCDelegate += new LoginUC.LoginUCDelegate(LoginUC_Delegate);
                grdContent.Children.Add(LoginUC);
                LoginUC.grdLogin.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Method listen Delegate in LoginUC
        /// </summary>
        /// <param name="_isForgotPassword">True is click btnForgotPassword</param>
        /// <param name="_isLoggedIn">True is login by username and password</param>
        private void LoginUC_Delegate(bool _isForgotPassword, bool _isLoggedIn)
        {
            // The forgot-password flag wins. Only when it is false is _isLoggedIn copied to
            // App.IsLoggedIn and the popup closed.
            if (_isForgotPassword)
            {
                if (ForgotPasswordUC == null)
                {
                    ForgotPasswordUC = new ForgotPasswordUC();
                    ForgotPasswordUC.forgotPasswordUCDelegate += new ForgotPasswordUC.ForgotPasswordUCDelegate(ForgotPasswordUCDelegate);
                    ForgotPasswordUC.registerUCDelegate += new ForgotPasswordUC.RegisterUCDelegate(RegisterUCDelegate);
                    grdContent.Children.Add(ForgotPasswordUC);
                }
                LoginUC.grdLogin.Visibility = Visibility.Collapsed;
                ForgotPasswordUC.grdForgotPassword.Visibility = Visibility.Visible;
                // The register button is shown only while the app is not activated. Otherwise it
                // keeps its XAML visibility.
                if (!App.IsActivation)
                {
                    ForgotPasswordUC.btnRegister.Visibility = Visibility.Visible;
                }
            }
            else
            {
                App.IsLoggedIn = _isLoggedIn;
                // raise event of this user control
                this.RaiseEvent(new RoutedEventArgs(TapEvent, this));
                // Collapsed member login popup
                grdLoginSystem.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Method listen Delegate in RegisterUC
        /// </summary>
        private void RegisterUCDelegate()
        {
            // This parameterless overload answers ForgotPasswordUC's register request. The popup
            // goes into grdLoginSystem with its background opacity set to 0.
            if (RegisterPopup == null)
            {
                RegisterPopup = new RegisterPopupUC();
                // The bool overload of the same name is the one subscribed here, to hear the
                // activation result.
                RegisterPopup.registerUCDelegate += new RegisterPopupUC.RegisterUCDelegate(RegisterUCDelegate);
                RegisterPopup.grdBackround.Opacity = 0;
                grdLoginSystem.Children.Add(RegisterPopup);
            }
            RegisterPopup.grdRegister.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Method listen Delegate in RegisterPopupUC
        /// </summary>
        /// <param name="_isActivation"></param>
        private void RegisterUCDelegate(bool _isActivation)
        {
            // ForgotPasswordUC is set here because the register popup is only opened from its
            // register request. After activation the register button is hidden and focus moves to
            // the email box.
            if (_isActivation)
            {
                ForgotPasswordUC.btnRegister.Visibility = Visibility.Collapsed;
                ForgotPasswordUC.txbYourEmail.Focus();
            }
        }

        /// <summary>
        /// Method listen Delegate in ForgotPasswordUC
        /// </summary>
        /// <param name="_isOK"></param>
        private void ForgotPasswordUCDelegate(bool _isOK)
        {
            // True moves on to the create-new-password panel and false returns to login. The
            // forgot-password panel is hidden in both cases.
            if (_isOK)
            {
                if (CreateNewPasswordUC == null)
                {
                    CreateNewPasswordUC = new CreateNewPasswordUC();
                    CreateNewPasswordUC.Tap += new RoutedEventHandler(HandledCreateNewPasswordSignal);
                    grdContent.Children.Add(CreateNewPasswordUC);
                }
                CreateNewPasswordUC.grdCreateNewPassword.Visibility = Visibility.Visible;
            }
            else
            {
                LoginUC.grdLogin.Visibility = Visibility.Visible;
            }
            ForgotPasswordUC.grdForgotPassword.Visibility = Visibility.Collapsed;
        }

        private void HandledCreateNewPasswordSignal(object sender, RoutedEventArgs e)
        {
            // After a new password is created, the login panel is shown again so the user can sign
            // in.
            LoginUC.grdLogin.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Open web browser and load the provided webaddress
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnWebAddress_Click(object sender, RoutedEventArgs e)
        {
            // The button's Uid holds the address. UseShellExecute lets the operating system open
            // it with its default handler.
            Process.Start(new ProcessStartInfo((sender as Button).Uid) { UseShellExecute = true });
        }
    }
}
