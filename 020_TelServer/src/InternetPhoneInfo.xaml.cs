/*
 * A dialog for editing a list of internet phone entries, each with a number, a vendor code, an ID,
 * a password and a server IP. Selecting a row copies its fields into the edit controls, and edits
 * in those controls are written straight back into the selected row. Two shared flags coordinate
 * this: stopRefreshControls blocks the write-back while code fills the controls, and dataChanged
 * records unsaved edits and drives the save button. Saving goes through IPhoneData.Save, either
 * from the save button or from the prompt shown on closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TelServer
{
    /// <summary>
    /// InternetPhoneInfo.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class InternetPhoneInfo : Window
    {
        /// <summary>
        /// While true, RefreshListView ignores control change events, so filling the controls from
        /// code neither overwrites the selected row nor marks the data as changed.
        /// </summary>
        private bool stopRefreshControls = false;
        private bool dataChanged = false;

        public InternetPhoneInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads the stored entries; an empty list gets one blank row, so the editor always has a
        /// row to edit. Marking the data unchanged comes last because loading and selecting can
        /// trigger change handlers.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            showInfoListData();
            if (this.list_IPhone.Items.Count == 0)
            {
                this.setAddData();
            }
            else
            {
                this.list_IPhone.SelectedIndex = 0;
            }
            setDataChanged(false);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Yes saves and then closes, No closes and drops the edits, and Cancel sets e.Cancel
            // so the window stays open.
            if (dataChanged == true)
            {
                string msg = "변경된 정보가 있습니다. 지금 저장하시겠습니까?";
                MessageBoxResult rs = MessageBox.Show(msg, this.Title, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                if (rs == MessageBoxResult.Yes)
                {
                    IPhoneData iphone = new IPhoneData();
                    iphone.Save(this.list_IPhone.Items);
                    setDataChanged(false);
                    showMessageBox("- 등록을 완료하였습니다.\n\n 새로운 정보 적용을 위해 텔서버를 재시작하시기 바랍니다.", "확인");
                }
                else if (rs == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Rebuilds the list from IPhoneData, then colors the rows: a negative integer content is
        /// red and any other integer is blue. A row whose content is not an integer keeps its
        /// color. Any exception is only written to the console.
        /// </summary>
        private void showInfoListData()
        {
            try
            {
                IPhoneData iphone = new IPhoneData();
                this.list_IPhone.Items.Clear();
                foreach (object s in iphone.GetData())
                {
                    this.list_IPhone.Items.Add(s);
                }

                SolidColorBrush brush_BLUE = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 255));
                SolidColorBrush brush_RED = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 0, 0));
                int i_phone;
                foreach (ListViewItem item in this.list_IPhone.Items)
                {
                    i_phone = 0;
                    try
                    {
                        i_phone = Convert.ToInt32(item.Content);
                    }
                    catch (Exception e1)
                    {
                        continue;
                    }
                    if (i_phone < 0)
                    {
                        item.Foreground = brush_RED;
                    }
                    else
                    {
                        item.Foreground = brush_BLUE;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("[showInfoListData] Exception:" + e.Message);
            }
        }

        /// <summary>
        /// Appends an empty entry and selects it; the selection change then copies its empty fields
        /// into the controls.
        /// </summary>
        private void setAddData()
        {
            //1. IPHONE 등록
            this.list_IPhone.Items.Add(new IPhoneListData("", "", "", "", ""));
            this.list_IPhone.SelectedIndex = this.list_IPhone.Items.Count - 1;
        }

        /// <summary>
        /// DragMove lets the window be dragged from any point on it.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
            e.Handled = true;
        }

        private void tbClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void bSaveInfo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The button is disabled before saving and is only enabled again by a later edit
                // through setDataChanged(true). Saving is skipped when nothing changed, but the
                // success message is still shown.
                bSaveInfo.IsEnabled = false;
                if (dataChanged == true)
                {
                    IPhoneData iphone = new IPhoneData();
                    iphone.Save(this.list_IPhone.Items);
                    setDataChanged(false);
                }
            }
            catch (Exception e1)
            {
                showMessageBox(string.Format("- 등록에 실패하였습니다\n{0}", e1.Message), "오류");
                return;
            }
            showMessageBox("- 등록을 완료하였습니다.\n\n 새로운 정보 적용을 위해 텔서버를 재시작하시기 바랍니다.", "확인");
        }

        /// <summary>
        /// After removal the same index is kept where possible, so the next row takes the removed
        /// row's place. For example, with three rows, removing index 0 selects the new index 0,
        /// while removing index 2 selects index 1. An emptied list gets a fresh blank row.
        /// </summary>
        private void bRemoveInfo_Click(object sender, RoutedEventArgs e)
        {
            setDataChanged(true);

            int seletedIdx = this.list_IPhone.SelectedIndex;
            this.list_IPhone.Items.Remove(this.list_IPhone.SelectedItem);
            if (this.list_IPhone.Items.Count == 0)
            {
                this.setAddData();
            }
            else
            {
                if (seletedIdx <= this.list_IPhone.Items.Count - 1)
                {
                    this.list_IPhone.SelectedIndex = seletedIdx;
                }
                else
                {
                    this.list_IPhone.SelectedIndex = this.list_IPhone.Items.Count - 1;
                }
            }
        }

        private void bAddInfo_Click(object sender, RoutedEventArgs e)
        {
            setDataChanged(true);
            setAddData();
            // The new blank entry has no vendor code, so the selection handler leaves the vendor
            // box as it was; it is cleared here with the write-back suppressed.
            stopRefreshControls = true;
            this.cbIPhoneVender.SelectedIndex = -1;
            stopRefreshControls = false;
        }

        /// <summary>
        /// Keeps the save button's enabled state the same as the unsaved-changes flag.
        /// </summary>
        private void setDataChanged(bool value)
        {
            dataChanged = value;
            this.bSaveInfo.IsEnabled = value;
        }

        /// <summary>
        /// The icon depends on the title: the first marker it contains picks Exclamation, the
        /// second picks Stop, and any other title gets Information.
        /// </summary>
        public void showMessageBox(string _msg, string _title)
        {
            if (_title.Contains("오류"))
            {
                MessageBox.Show(_msg, _title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else if (_title.Contains("실패"))
            {
                MessageBox.Show(_msg, _title, MessageBoxButton.OK, MessageBoxImage.Stop);
            }
            else
            {
                MessageBox.Show(_msg, _title, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private void list_IPhone_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IPhoneListData item = (IPhoneListData)this.list_IPhone.SelectedItem;
            if (!(item == null))
            {
                // Setting each text box raises TextChanged, which would write the half-filled
                // controls back into this same item; the flag stops that until all fields are set.
                stopRefreshControls = true;
                tbDiv.Text = item.TelNo;
                tbID.Text = item.ID;
                tbPW.Text = item.PW;
                tbServerIP.Text = item.ServerIP;

                if (item.Vender.Equals("S"))
                {
                    this.cbIPhoneVender.SelectedIndex = 0;
                }
                else if (item.Vender.Equals("L"))
                {
                    this.cbIPhoneVender.SelectedIndex = 1;
                }
                else if (item.Vender.Equals("K"))
                {
                    this.cbIPhoneVender.SelectedIndex = 2;
                }
                else if (item.Vender.Equals("I"))
                {
                    this.cbIPhoneVender.SelectedIndex = 3;
                }
                stopRefreshControls = false;
            }
        }

        /// <summary>
        /// Copies the given values into the selected row and marks the data changed. It does
        /// nothing when no row is selected or while the controls are being filled from code.
        /// </summary>
        private void RefreshListView(string nTelNo, string nVender, string nID, string nPW, string nServerIP)
        {
            IPhoneListData item = (IPhoneListData)this.list_IPhone.SelectedItem;
            if (!(item == null) && !(stopRefreshControls))
            {
                setDataChanged(true);
                item.TelNo = nTelNo;
                item.Vender = nVender;
                item.ID = nID;
                item.PW = nPW;
                item.ServerIP = nServerIP;
                // Refresh redraws the list so the edited row shows its new values.
                this.list_IPhone.Items.Refresh();
            }
        }

        /// <summary>
        /// Every edit control handler sends all five current control values, not just the field
        /// that changed, so the row always matches the controls.
        /// </summary>
        private void setRefreshListViewItem()
        {
            string vender = getVenderChar();
            RefreshListView(tbDiv.Text, vender, tbID.Text, this.tbPW.Text, this.tbServerIP.Text);
        }

        private string getVenderChar()
        {
            if (this.cbIPhoneVender.SelectedIndex == 0)
            {
                return "S";
            }
            else if (this.cbIPhoneVender.SelectedIndex == 1)
            {
                return "L";
            }
            else if (this.cbIPhoneVender.SelectedIndex == 2)
            {
                return "K";
            }
            else if (this.cbIPhoneVender.SelectedIndex == 3)
            {
                return "I";
            }
            // An unselected vendor box (index -1) gives an empty code, so a row saved that way has
            // no vendor.
            return string.Empty;
        }

        private void tbDiv_TextChanged(object sender, TextChangedEventArgs e)
        {
            setRefreshListViewItem();
        }

        private void tbID_TextChanged(object sender, TextChangedEventArgs e)
        {
            setRefreshListViewItem();
        }

        private void tbPW_TextChanged(object sender, TextChangedEventArgs e)
        {
            setRefreshListViewItem();
        }

        private void tbServerIP_TextChanged(object sender, TextChangedEventArgs e)
        {
            setRefreshListViewItem();
        }


        private void cbIPhoneVender_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            setRefreshListViewItem();
        }
    }
}
