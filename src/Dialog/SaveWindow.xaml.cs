/*
 * Lets the user move preset files by drag and drop between the Mode folder under the application's
 * base directory and other places. Dropping files copies each .h1dat path into Mode, asking first
 * when a listed preset already has that name. Dragging selected list items out offers their Mode
 * files as a copy. Closing publishes an event so other parts can react.
 */
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.DragDrop;
using MaterialDesignThemes.Wpf;
using Prism.DryIoc;
using System.IO;
using BlankApp.Common;
using System.Linq;
using BlankApp.Models;
using BespokeFusion;
using System.Windows.Controls;

namespace BlankApp.Dialog
{
    /// <summary>
    /// SaveWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SaveWindow : Window
    {
        /// <summary>
        /// Set by the constructor and used only to publish the close notification.
        /// </summary>
        IEventAggregator eventAggregator;
        public SaveWindow(IEventAggregator aggregator)
        {
            InitializeComponent();
            eventAggregator = aggregator;
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
        /// <summary>
        /// 文本框 屏蔽Ctrl+A全选事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Equals needs Control alone, so Ctrl+Shift+A is not blocked.
            if (Keyboard.Modifiers.Equals(ModifierKeys.Control) && e.Key.Equals(Key.A))
            {
                e.Handled = true;
            }
        }
        private void InputPanelClose_Click(object sender, RoutedEventArgs e)
        {
            // Subscribers are told with the key SysPanel, the same key the system window sends.
            eventAggregator.GetEvent<Events.CloseDialogEvent>().Publish("SysPanel");
            this.Close();
        }

        private void ListBoxItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the right-click as handled keeps it from reaching the item, so a right-click
            // does not select it.
            e.Handled = true;
        }

        private void OnDrop(object sender, Telerik.Windows.DragDrop.DragEventArgs args)
        {
            // Only file lists in the file-drop format are taken; other formats leave data null and
            // the drop does nothing.
            string[] data = (args.Data as DataObject).GetData(DataFormats.FileDrop) as string[];
            if (data != null)
            {
                if (data.Length >= 0)
                {
                    var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mode");
                    foreach (var item in data)
                    {
                        // The test matches h1dat anywhere in the path, and the copy is always
                        // named from the file's bare name plus .h1dat, e.g. C:\x\a.h1dat becomes
                        // Mode\a.h1dat.
                        if (item.Contains("h1dat"))
                        {
                            var name = Path.GetFileNameWithoutExtension(item);
                            var targetPath = Path.Combine(path, name + ".h1dat");
                            // A file dragged from the Mode folder back onto it would be copied
                            // onto itself, so the drop ends here.
                            if (item == targetPath)
                                return;

                            if (sender is System.Windows.Controls.ListBox listbox)
                            {
                                foreach (var item1 in listbox.ItemsSource)
                                {
                                    // A listed preset with the same name brings up the prompt. OK
                                    // leaves the scan and goes on to overwrite; Cancel ends the
                                    // whole drop, so later files are not copied either.
                                    if (item1 is FileModel filemodel && filemodel.FileName == name)
                                    {
                                        string content = NLogConfig.Lang == 0 ? "当前存在相同名称，是否覆盖当前数据？" : "Current data with the same name exists. Do you want to overwrite the current data?";
                                        string title = NLogConfig.Lang == 0 ? "警告！！！" : "Warning";
                                        var result = MaterialMessageBox.ShowWithCancel(content, title, false);
                                        if (result == MessageBoxResult.OK)
                                            break;

                                        return;
                                    }
                                }
                            }

                            // Overwriting is allowed because the prompt above has already asked.
                            // Clearing the read-only flag keeps a later overwrite of this file
                            // from failing.
                            System.IO.File.Copy(item, targetPath, true);
                            //设置只读属性为False
                            System.IO.File.SetAttributes(targetPath, System.IO.File.GetAttributes(targetPath) & ~FileAttributes.ReadOnly);
                        }
                    }
                }
            }
        }

        private void OnDragInitialize(object sender, DragInitializeEventArgs args)
        {
            // Copies the selected presets out. An item with an empty name stops the drag entirely,
            // and presets whose file is missing are skipped.
            args.AllowedEffects = DragDropEffects.Copy;
            var item = DataGrid.SelectedItems;
            var list = new List<string>();
            foreach (var item1 in item)
            {
                if (item1 is FileModel filemodel)
                {
                    if (string.IsNullOrEmpty(filemodel.FileName))
                        return;

                    var sourcePath = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mode"), filemodel.FileName + ".h1dat");
                    if (System.IO.File.Exists(sourcePath))
                        list.Add(sourcePath);
                }
            }
            // The drag only starts when at least one file exists. The files travel in the
            // file-drop format, so targets outside the application can take them.
            if (list.Count > 0)
            {
                var dragData = new DataObject(DataFormats.FileDrop, list.ToArray());
                DragDrop.DoDragDrop(args.OriginalSource as FrameworkElement, dragData, DragDropEffects.Copy);
            }
        }
    }
}
