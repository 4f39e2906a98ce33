/*
 * Lets the user view and change a mouse's surface calibration and lift-off distance, talking to
 * the device through the Protocol singleton. Each time the control becomes visible, LoadSettings
 * reads the stored CalibrationInfo and sets the check box, mode radios, surface list and distance
 * radios from it. The Checked and SelectionChanged handlers then keep the panels and preview
 * images in step and enable Save. Save turns the UI state back into a SetCalibration call followed
 * by SaveProfile while a busy animation is shown, and manual calibration runs on a separate
 * thread. List indexes follow PRESET_SURFACE order, while the device uses its own surface codes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Threading;

namespace GladiusII_Origin
{
    /// <summary>
    /// Calibration.xaml 的互動邏輯
    /// </summary>
    public partial class Calibration : UserControl
    {
        /// <summary>
        /// Records itself as the shared instance, so the control built by XAML becomes what
        /// getInstance returns. Save starts disabled because nothing has been changed yet. Any
        /// failure, including one in InitializeComponent, is only logged.
        /// </summary>
        public Calibration()
        {
            try
            {
                InitializeComponent();
                m_instance = this;
                // Settings are reloaded from the device on every show rather than once here, so
                // the controls match the device each time the page appears.
                this.IsVisibleChanged += Calibration_VisibleChanged;
                BtnSave.IsEnabled = false;
            }
            catch (Exception ex)
            {
                OutputDebugString("[Gladius II][Calibration] Exception: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Display order of the preset list and the language keys for its labels. Index i here is
        /// the list index used by LoadSettings, SaveChanged and PresetSurface_SelectionChanged, so
        /// reordering entries means changing those three mappings too; for example, index 0 maps to
        /// device code 7 and index 2 to code 0.
        /// </summary>
        public static string[] PRESET_SURFACE = {
                                    "ROG Scabbard",
                                    "ROG Strix Edge",
                                    "ROG Whetstone",
                                    "ROG Sheath",
                                    "Cloth mousepad",
                                    "Plastic mousepad",
                                    "Glass mousepad",
                                    "Metal mousepad"
                                };

        /// <summary>
        /// Returns the shared control and builds one on first use. Because the constructor also
        /// assigns m_instance, a control constructed later replaces the earlier one as the shared
        /// instance.
        /// </summary>
        public static Calibration getInstance()
        {
            if (m_instance == null)
            {
                m_instance = new Calibration();
            }
            return m_instance;
        }

        public void CreatePresetSurfaceList()
        {
            try
            {
                // The first call fills the list. Later calls, such as after a language change,
                // relabel the existing items in place, which relies on the list still holding
                // exactly PRESET_SURFACE.Length items.
                if (LvPresetSurface.Items.Count <= 0)
                {               
                    for (int i = 0; i < PRESET_SURFACE.Length; i++)
                    {
                        LvPresetSurface.Items.Add(new ListViewItem
                        {
                            Content = MultiLang.getInstance().getLanguageString(MainPage.LANGUAGE_CODE, PRESET_SURFACE[i])
                        });
                    }
                }
                else
                {
                    for (int i = 0; i < PRESET_SURFACE.Length; i++)
                    {
                        ListViewItem lvItem = LvPresetSurface.Items[i] as ListViewItem;
                        lvItem.Content = MultiLang.getInstance().getLanguageString(MainPage.LANGUAGE_CODE, PRESET_SURFACE[i]); 
                    }
                }
                // Selection is reset to the first surface after every fill or relabel. This may
                // raise PresetSurface_SelectionChanged, which enables Save and changes the preview
                // image.
                LvPresetSurface.SelectedIndex = 0;               
            }
            catch (Exception ex)
            {
                OutputDebugString("[Gladius II][Calibration][CreatePresetSurfaceList] Exception: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Re-reads every visible caption for MainPage.LANGUAGE_CODE and then relabels the surface
        /// list, so it can be called again whenever the language changes.
        /// </summary>
        public void LoadMultiLanguages()
        {
            CkEnableSurfaceCalibration.Content = MultiLang.getInstance().getLanguageString(MainPage.LANGUAGE_CODE, "Enable surface calibration");
            RBtnPresetSurfaces.Content = MultiLang.getInstance().getLanguageString(MainPage.LANGUAGE_CODE, "Preset Surfaces");
            RBtnManualCalibration.Content = MultiLang.getInstance().getLanguageString(MainPage.LANGUAGE_CODE, "Manual Calibration");
            TbLiftOffDistance_Low.Text = MultiLang.getInstance().getLanguageString(MainPage.LANGUAGE_CODE, "Low");
            TbLiftOffDistance_Mid.Text = MultiLang.getInstance().getLanguageString(MainPage.LANGUAGE_CODE, "Mid");
            TbLiftOffDistance_High.Text = MultiLang.getInstance().getLanguageString(MainPage.LANGUAGE_CODE, "High");
            TbLiftOffDistance.Text = MultiLang.getInstance().getLanguageString(MainPage.LANGUAGE_CODE, "Lift off distance");
            TbManualCalibration_Title.Text = MultiLang.getInstance().getLanguageString(MainPage.LANGUAGE_CODE, "Manual Calibration");
            TbManualCalibration_Content.Text = MultiLang.getInstance().getLanguageString(MainPage.LANGUAGE_CODE, "For mousepad calibration, keep moving your mouse across the surface until the mouse cursor starts to move.");
            BtnDefault.Content = MultiLang.getInstance().getLanguageString(MainPage.LANGUAGE_CODE, "DEFAULT");
            BtnSave.Content = MultiLang.getInstance().getLanguageString(MainPage.LANGUAGE_CODE, "SAVE");

            CreatePresetSurfaceList();
        }

        private void Calibration_VisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Only the change to visible matters. The device settings are read again, and Save
                // is disabled afterwards because setting the controls fires the Checked handlers,
                // which enable it.
                if ((bool)e.NewValue == true)
                {
                    LoadSettings();                   
                    BtnSave.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                OutputDebugString("[GladiusII][Calibration][Calibration_VisibleChanged] Exception: " + ex.Message.ToString());
            }


        }

        /// <summary>
        /// Copies the device's CalibrationInfo into the controls. When calibration is enabled,
        /// iType 0 selects preset mode and iType 1 selects manual mode. In preset mode, iSurface is
        /// a device code turned into a list index, the reverse of SaveChanged: code 7 gives index 0
        /// and code 0 gives index 2. Code 255 clears the selection, which hides the preview image,
        /// and any other code leaves the selection as it was.
        /// </summary>
        public void LoadSettings()
        {
            CalibrationInfo calInfo = Protocol.getInstance().GetCalibrationInfo();
            if (calInfo.bEnable == true)
            {
                CkEnableSurfaceCalibration.IsChecked = true;
                if (calInfo.iType == 0)
                {
                    RBtnPresetSurfaces.IsChecked = true;
                    if (calInfo.iSurface == 255)
                    {
                        LvPresetSurface.SelectedIndex = -1;
                    }
                    else if (calInfo.iSurface == 0)
                    {
                        LvPresetSurface.SelectedIndex = 2;
                    }
                    else if (calInfo.iSurface == 1)
                    {
                        LvPresetSurface.SelectedIndex = 3;
                    }
                    else if (calInfo.iSurface == 2)
                    {
                        LvPresetSurface.SelectedIndex = 4;
                    }
                    else if (calInfo.iSurface == 3)
                    {
                        LvPresetSurface.SelectedIndex = 5;
                    }
                    else if (calInfo.iSurface == 4)
                    {
                        LvPresetSurface.SelectedIndex = 6;
                    }
                    else if (calInfo.iSurface == 5)
                    {
                        LvPresetSurface.SelectedIndex = 7;
                    }
                    else if (calInfo.iSurface == 7)
                    {
                        LvPresetSurface.SelectedIndex = 0;
                    }
                    else if (calInfo.iSurface == 8)
                    {
                        LvPresetSurface.SelectedIndex = 1;
                    }
                }
                else if (calInfo.iType == 1)
                {
                    RBtnManualCalibration.IsChecked = true;
                }
            }
            else
            {
                // A disabled state still resets the page to preset mode with the first surface, so
                // the hidden panel is ready if the box is ticked.
                CkEnableSurfaceCalibration.IsChecked = false;
                RBtnPresetSurfaces.IsChecked = true;
                LvPresetSurface.SelectedIndex = 0;            
            }

            // The distance is applied whatever the enable state. Values 0, 1 and 2 pick low,
            // middle and high, and any other value leaves the radios unchanged.
            if (calInfo.iDistance == 0)
            {
                RBtnDistance_Low.IsChecked = true;
            }
            else if (calInfo.iDistance == 1)
            {
                RBtnDistance_Middle.IsChecked = true;
            }
            else if (calInfo.iDistance == 2)
            {
                RBtnDistance_High.IsChecked = true;
            }

            BtnSave.IsEnabled = false;
        }

        /// <summary>
        /// Puts the controls into the default state (calibration off, first preset, middle
        /// distance) without writing to the device; nothing is sent until Save is pressed.
        /// </summary>
        private void LoadDefaultUI()
        {
            CkEnableSurfaceCalibration.IsChecked = false;
            RBtnPresetSurfaces.IsChecked = true;
            LvPresetSurface.SelectedIndex = 0;
            RBtnDistance_Middle.IsChecked = true;
        }

        /// <summary>
        /// Turns the current controls into one SetCalibration(type, surface, distance) call.
        /// Disabled sends (255, 255, 1), and preset sends type 0 with the surface code for the
        /// selected row; both then save the profile and hide the busy animation on this thread.
        /// Manual hands off to SetCalibrationThreadProc, which hides the animation itself.
        /// </summary>
        private void SaveChanged()
        {
            try
            {
                if (CkEnableSurfaceCalibration.IsChecked == false)
                {
                    Protocol.getInstance().SetCalibration(255, 255, 1);
                    Protocol.getInstance().SaveProfile();
                    Animation.getInstance().HideAnimation();
                }
                else
                {
                    // Stays 0 (low) if no distance radio is checked. For example, with middle
                    // checked this gives 1, so preset row 3 is sent as SetCalibration(0, 1, 1).
                    int iDistance = 0;
                    if (RBtnDistance_Low.IsChecked == true)
                    {
                        iDistance = 0;
                    }
                    else if (RBtnDistance_Middle.IsChecked == true)
                    {
                        iDistance = 1;
                    }
                    else if (RBtnDistance_High.IsChecked == true)
                    {
                        iDistance = 2;
                    }
                    // Stored in a field because the manual-calibration thread started below reads
                    // it; it is written before that thread starts.
                    m_iDistance = iDistance;

                    if (RBtnPresetSurfaces.IsChecked == true)
                    {
                        // Rows 0 and 1 send codes 7 and 8, and rows 2 to 7 send codes 0 to 5. With
                        // no row selected, no SetCalibration call is made, but the profile is
                        // still saved.
                        if (LvPresetSurface.SelectedIndex == 0)
                        {
                            Protocol.getInstance().SetCalibration(0, 7, iDistance);
                        }
                        else if (LvPresetSurface.SelectedIndex == 1)
                        {
                            Protocol.getInstance().SetCalibration(0, 8, iDistance);
                        }
                        else if (LvPresetSurface.SelectedIndex == 2)
                        {
                            Protocol.getInstance().SetCalibration(0, 0, iDistance);
                        }
                        else if (LvPresetSurface.SelectedIndex == 3)
                        {
                            Protocol.getInstance().SetCalibration(0, 1, iDistance);
                        }
                        else if (LvPresetSurface.SelectedIndex == 4)
                        {
                            Protocol.getInstance().SetCalibration(0, 2, iDistance);
                        }
                        else if (LvPresetSurface.SelectedIndex == 5)
                        {
                            Protocol.getInstance().SetCalibration(0, 3, iDistance);
                        }
                        else if (LvPresetSurface.SelectedIndex == 6)
                        {
                            Protocol.getInstance().SetCalibration(0, 4, iDistance);
                        }
                        else if (LvPresetSurface.SelectedIndex == 7)
                        {
                            Protocol.getInstance().SetCalibration(0, 5, iDistance);
                        }
                        Protocol.getInstance().SaveProfile();
                        Animation.getInstance().HideAnimation();
                    }
                    else if (RBtnManualCalibration.IsChecked == true)
                    {
                        // Manual calibration runs on its own thread so the UI thread stays free
                        // while the device works. This method returns at once, and Button_Click
                        // disables Save before the thread finishes.
                        Thread thCalibration = new Thread(new ThreadStart(this.SetCalibrationThreadProc));
                        thCalibration.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                OutputDebugString("[GladiusII][Calibration][SaveChanged] Exception: " + ex.Message.ToString());
                // A failed save hides the animation and is handed on, so Button_Click leaves Save enabled.
                Animation.getInstance().HideAnimation();
                throw;
            }
        }

        /// <summary>
        /// Worker-thread body for manual calibration: sends type 1 with surface 255 and the
        /// distance stored in m_iDistance, then saves the profile. Controls belong to the UI
        /// thread, so every change to them here is posted through Dispatcher.BeginInvoke.
        /// </summary>
        private void SetCalibrationThreadProc()
        {                    
            try
            {
                Protocol.getInstance().SetCalibration(1, 255, m_iDistance);
                Protocol.getInstance().SaveProfile();
            }
            catch (Exception ex)
            {
                OutputDebugString("[GladiusII][Calibration][SetCalibrationThreadProc] Exception: " + ex.Message.ToString());
                // The save failed, so Save is enabled again for another try.
                this.Dispatcher.BeginInvoke(new Action(delegate()
                {
                    BtnSave.IsEnabled = true;
                }));
            }
            // Thread closing...
            System.Threading.ThreadPool.QueueUserWorkItem(o => this.Dispatcher.BeginInvoke(new Action(delegate()
            {
                // Reached whether the save succeeded or failed, so the animation shown by
                // Button_Click is hidden on the UI thread in both cases.
                Animation.getInstance().HideAnimation();
            })));
        }

        /// <summary>
        /// Shared click handler for the Default and Save buttons, told apart by sender. Default
        /// only resets the controls and enables Save so the user can commit them.
        /// </summary>
        private void Button_Click(object sender, EventArgs e)
        {
            try
            {
                if (sender == BtnDefault)
                {
                    BtnSave.IsEnabled = true;                    
                    LoadDefaultUI();
                }
                else if (sender == BtnSave)
                {
                    // The busy animation is shown before saving and is hidden either by
                    // SaveChanged or by the manual-calibration thread.
                    Animation.getInstance().ShowAnimation(MultiLang.getInstance().getLanguageString(MainPage.LANGUAGE_CODE, "Calibration") + "...");
                    SaveChanged();
                    BtnSave.IsEnabled = false;
                }

            }
            catch (Exception ex)
            {
                OutputDebugString("[GladiusII][Calibration][Button_Click] Exception: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Enables Save and shows the preview image for the selected row, using the same order as
        /// PRESET_SURFACE. BtnSave may be null when this fires during InitializeComponent, before
        /// that field is set.
        /// </summary>
        private void PresetSurface_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (BtnSave != null)
            {
                BtnSave.IsEnabled = true;
            }

            System.Windows.Media.Imaging.BitmapImage imgBitmap = null;
            ImgSurface.Visibility = Visibility.Visible;

            if (LvPresetSurface.SelectedIndex == 0)
            {
                imgBitmap = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://siteoforigin:,,,/Resource_GladiusII_Origin/Image/rog_scabbard.png"));
            }
            else if (LvPresetSurface.SelectedIndex == 1)
            {
                imgBitmap = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://siteoforigin:,,,/Resource_GladiusII_Origin/Image/rog_strix_edge.png"));
            }
            else if (LvPresetSurface.SelectedIndex == 2)
            {
                imgBitmap = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://siteoforigin:,,,/Resource_GladiusII_Origin/Image/rog_whetstone.png"));
            }
            else if (LvPresetSurface.SelectedIndex == 3)
            {
                imgBitmap = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://siteoforigin:,,,/Resource_GladiusII_Origin/Image/rog_sheath.png"));
            }
            else if (LvPresetSurface.SelectedIndex == 4)
            {
                imgBitmap = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://siteoforigin:,,,/Resource_GladiusII_Origin/Image/cloth.png"));
            }
            else if (LvPresetSurface.SelectedIndex == 5)
            {
                imgBitmap = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://siteoforigin:,,,/Resource_GladiusII_Origin/Image/plastic.png"));
            }
            else if (LvPresetSurface.SelectedIndex == 6)
            {
                imgBitmap = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://siteoforigin:,,,/Resource_GladiusII_Origin/Image/glass.png"));
            }
            else if (LvPresetSurface.SelectedIndex == 7)
            {
                imgBitmap = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://siteoforigin:,,,/Resource_GladiusII_Origin/Image/metal.png"));
            }
            else
            {
                // With no selection (index -1, as when LoadSettings gets code 255), the image is
                // hidden and its source is cleared below.
                ImgSurface.Visibility = Visibility.Hidden;
            }
            ImgSurface.Source = imgBitmap;
        }

        /// <summary>
        /// Shows the calibration area only when the enable box is ticked, then shows the panel for
        /// whichever mode radio is on. Unticking hides all three panels, and Hidden keeps their
        /// layout space. Any change enables Save.
        /// </summary>
        private void Calibration_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CkEnableSurfaceCalibration.IsChecked == true)
                {
                    CvCalibration.Visibility = Visibility.Visible;

                    if (RBtnPresetSurfaces.IsChecked == true)
                    {
                        CvPresetSurface.Visibility = Visibility.Visible;
                    }
                    else if (RBtnManualCalibration.IsChecked == true)
                    {
                        CvManualCalibration.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    CvCalibration.Visibility = Visibility.Hidden;
                    CvPresetSurface.Visibility = Visibility.Hidden;
                    CvManualCalibration.Visibility = Visibility.Hidden;
                }
                BtnSave.IsEnabled = true;
            }
            catch (Exception ex)
            {
                OutputDebugString("[GladiusII][Calibration][Calibration_Checked] Exception: " + ex.Message.ToString());
            }
        }

        private void ManualCalibration_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                BtnSave.IsEnabled = true;
                // Reads the radio's current state, so the manual panel follows it whether the
                // radio has just turned on or off.
                if (RBtnManualCalibration.IsChecked == true)
                {
                    CvManualCalibration.Visibility = Visibility.Visible;
                }
                else
                {
                    CvManualCalibration.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                OutputDebugString("[GladiusII][Calibration][ManualCalibration_Checked] Exception: " + ex.Message.ToString());
            }
        }

        private void PresetSurface_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                BtnSave.IsEnabled = true;
                // The preset panel needs both the enable box and the preset radio, so it stays
                // hidden while calibration is off even if the radio is on.
                if (CkEnableSurfaceCalibration.IsChecked == true && RBtnPresetSurfaces.IsChecked == true)
                {
                    CvPresetSurface.Visibility = Visibility.Visible;
                }
                else
                {
                    CvPresetSurface.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                OutputDebugString("[GladiusII][Calibration][PresetSurface_Checked] Exception: " + ex.Message.ToString());
            }
        }

        private void Distance_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // BtnSave is tested for null for the same reason as in
                // PresetSurface_SelectionChanged, and Save is enabled only once a mode radio is
                // on.
                if (BtnSave != null)
                {
                    if (RBtnManualCalibration.IsChecked == true || RBtnPresetSurfaces.IsChecked == true)
                    {
                        BtnSave.IsEnabled = true;
                    }
                }

                // The preview image follows the checked distance: low, middle and high load images
                // 1, 2 and 3.
                if (RBtnDistance_Low.IsChecked == true)
                {
                    ImgLiftOffDistance.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://siteoforigin:,,,/Resource_GladiusII_Origin/Image/lift_off_distance_1.png"));
                }
                else if (RBtnDistance_Middle.IsChecked == true)
                {
                    ImgLiftOffDistance.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://siteoforigin:,,,/Resource_GladiusII_Origin/Image/lift_off_distance_2.png"));
                }
                else if (RBtnDistance_High.IsChecked == true)
                {
                    ImgLiftOffDistance.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://siteoforigin:,,,/Resource_GladiusII_Origin/Image/lift_off_distance_3.png"));
                }
            }
            catch (Exception ex)
            {
                OutputDebugString("[GladiusII][Calibration][Distance_Checked] Exception: " + ex.Message.ToString());
            }
        }

        private bool m_bLoadDefault;
        /// <summary>
        /// Distance chosen in SaveChanged, kept here for SetCalibrationThreadProc on the worker
        /// thread.
        /// </summary>
        private int m_iDistance;

        /// <summary>
        /// Shared instance, set by the constructor and by getInstance.
        /// </summary>
        private static Calibration m_instance;

        /// <summary>
        /// Win32 call that sends a string to an attached debugger. Every catch block here logs
        /// through it instead of showing the error.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern void OutputDebugString(string message);


    }
}
