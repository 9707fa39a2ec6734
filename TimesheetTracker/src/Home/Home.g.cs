#pragma warning disable 1591

namespace TimesheetTracker.Home {
    
    
    /// <summary>
    /// Home
    /// </summary>
    public partial class Home : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        #line 21 "..\..\..\Home\Home.xaml"
        internal System.Windows.Controls.Image imgLogo;
        
        #line default
        #line hidden
        
        #line 68 "..\..\..\Home\Home.xaml"
        internal UCLogOut ucLogOut;
        
        #line default
        #line hidden
        
        #line 83 "..\..\..\Home\Home.xaml"
        internal System.Windows.Controls.Border bdClockIn;
        
        #line default
        #line hidden
        
        #line 85 "..\..\..\Home\Home.xaml"
        internal System.Windows.Controls.TextBlock tblClockIn;
        
        #line default
        #line hidden
        
        #line 149 "..\..\..\Home\Home.xaml"
        internal System.Windows.Controls.Border bdClockOut;
        
        #line default
        #line hidden
        
        #line 151 "..\..\..\Home\Home.xaml"
        internal System.Windows.Controls.TextBlock tblClockOut;
        
        #line default
        #line hidden
        
        #line 214 "..\..\..\Home\Home.xaml"
        internal System.Windows.Controls.Button btnSetting;
        
        #line default
        #line hidden
        
        #line 225 "..\..\..\Home\Home.xaml"
        internal System.Windows.Controls.TextBlock tblSetting;
        
        #line default
        #line hidden
        
        #line 261 "..\..\..\Home\Home.xaml"
        internal System.Windows.Controls.Button btnHelp;
        
        #line default
        #line hidden
        
        #line 267 "..\..\..\Home\Home.xaml"
        internal System.Windows.Controls.TextBlock tblHelp;
        
        #line default
        #line hidden
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/TimesheetTracker;component/home/home.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Home\Home.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.imgLogo = ((System.Windows.Controls.Image)(target));
            return;
            case 2:
            this.ucLogOut = ((TimesheetTracker.Home.UCLogOut)(target));
            return;
            case 3:
            this.bdClockIn = ((System.Windows.Controls.Border)(target));
            
            #line 83 "..\..\..\Home\Home.xaml"
            this.bdClockIn.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.bdClockIn_MouseDown);
            
            #line default
            #line hidden
            return;
            case 4:
            
            #line 84 "..\..\..\Home\Home.xaml"
            ((System.Windows.Controls.StackPanel)(target)).MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.bdClockIn_MouseDown);
            
            #line default
            #line hidden
            return;
            case 5:
            this.tblClockIn = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 6:
            this.bdClockOut = ((System.Windows.Controls.Border)(target));
            
            #line 149 "..\..\..\Home\Home.xaml"
            this.bdClockOut.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.bdClockOut_MouseDown);
            
            #line default
            #line hidden
            return;
            case 7:
            
            #line 150 "..\..\..\Home\Home.xaml"
            ((System.Windows.Controls.StackPanel)(target)).MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.bdClockOut_MouseDown);
            
            #line default
            #line hidden
            return;
            case 8:
            this.tblClockOut = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 9:
            this.btnSetting = ((System.Windows.Controls.Button)(target));
            
            #line 214 "..\..\..\Home\Home.xaml"
            this.btnSetting.Click += new System.Windows.RoutedEventHandler(this.btnSetting_Click);
            
            #line default
            #line hidden
            return;
            case 10:
            this.tblSetting = ((System.Windows.Controls.TextBlock)(target));
            
            #line 226 "..\..\..\Home\Home.xaml"
            this.tblSetting.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.tblSetting_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 11:
            this.btnHelp = ((System.Windows.Controls.Button)(target));
            
            #line 261 "..\..\..\Home\Home.xaml"
            this.btnHelp.Click += new System.Windows.RoutedEventHandler(this.btnHelp_Click);
            
            #line default
            #line hidden
            return;
            case 12:
            this.tblHelp = ((System.Windows.Controls.TextBlock)(target));
            
            #line 268 "..\..\..\Home\Home.xaml"
            this.tblHelp.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.tblHelp_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
