/*
 * A modal page lets the user pick a key and then a chord for that key, and hands back the pair of
 * selected indexes through a task. The key list shows the given source. The chord list shows only
 * chords whose Step equals the current key index and whose GuitarType equals selectGuitar, ordered
 * by Sort. Changing the key rebuilds the chord list and moves the chord selection back to index 0.
 * The caller awaits ReturnValue, which completes only when the close button is tapped.
 */
using Framework.Domain;
using Evderix.Enums;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using LorvaRel.Library.Controls;
using Evderix.Shared;
using Framework.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorvaRel.ToolsPage.ChordPage {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectChordPage : BasePage {
        /// <summary>
        /// Nothing here faults or cancels the task, so an awaiting caller waits until the close
        /// button is used.
        /// </summary>
        public Task<(int keyIndex, int chordIndex)> ReturnValue {
            get {
                return tcs.Task;
            }
        }
        private TaskCompletionSource<(int keyIndex, int chordIndex)> tcs {
            get;
            set;
        } = new TaskCompletionSource<(int keyIndex, int chordIndex)>();

        /// <summary>
        /// selectKey also serves as the Step filter for chords, so key positions must match
        /// ChordMapper.Step values. selectChord indexes the filtered, sorted chord list, not
        /// chordSource.
        /// </summary>
        public SelectChordPage(List<ListModel> keySource, List<ChordMapper> chordSource, int selectKey = 0, int selectChord = 0, int selectGuitar = 0) {
            InitializeComponent();

            #region 初始化界面
            NavigationBar.CenterText = "节奏";
            NavigationBar.EnableLeft = false;
            NavigationBar.EnableRight = true;
            NavigationBar.RightImageSource = ImageSource.FromFile("Close.png");
            NavigationBar.RightClick += (s, e) => {
                Navigation.PopModalAsync();
                // The result is taken after the pop has started, from the lists' selection at that
                // moment. A second tap on close leaves the first result in place.
                tcs.TrySetResult((
                              keyIndex: listKey.GetSelectedIndex(),
                              chordIndex: listChord.GetSelectedIndex()
                ));
            };

            listKey.ItemsSource = keySource;
            listKey.SelectedItem = listKey.GetSelectedItem(selectKey);

            // For example, selectKey 2 with selectGuitar 0 keeps only chords with Step 2 and
            // GuitarType 0, sorted by Sort.
            listChord.ItemsSource = chordSource.Where(x => x.Step == selectKey && x.GuitarType == selectGuitar).OrderBy(x => x.Sort).ToList();
            listChord.SelectedItem = listChord.GetSelectedItem(selectChord);

            listKey.SelectionChanged += (s, e) => {
                selectKey = listKey.GetSelectedIndex();
                listChord.ItemsSource = chordSource.Where(x => x.Step == selectKey && x.GuitarType == selectGuitar).OrderBy(x => x.Sort).ToList();
                // The old chord index referred to the previous key's list, so selection restarts
                // at the first chord of the new list.
                selectChord = 0;
                listChord.SelectedItem = listChord.GetSelectedItem(selectChord);
            };
            listChord.SelectionChanged += (s, e) => {
                selectChord = listChord.GetSelectedIndex();
            };

            HiddenLoading();
            #endregion
        }

        /// <summary>
        /// Items for the key list. Each setter raises PropertyChanged, so bound views pick up
        /// changes to Id or Text.
        /// </summary>
        public class ListModel: INotifyPropertyChanged {

            private object id;
            public object Id {
                get { return id; }
                set {
                    id = value;
                    OnPropertyChanged(this, nameof(Id));
                }
            }

            private string text;
            public string Text {
                get { return text; }
                set {
                    text = value;
                    OnPropertyChanged(this, nameof(Text));
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;
            private void OnPropertyChanged(object sender, string propertyName) {
                if (PropertyChanged != null) {
                    PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
    }
}
