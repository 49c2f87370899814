/*
 * Pairs an id of any type with display text for data binding, raising PropertyChanged with the
 * property name each time either one is set.
 */
using System.ComponentModel;

namespace LorvaRel.Models
{
    /// <summary>
    /// 标签值
    /// </summary>
    public class IdTextModel : INotifyPropertyChanged
    {
        /// <summary>
        /// id
        /// </summary>
        object id;

        /// <summary>
        /// 内容
        /// </summary>
        string text;

        /// <summary>
        /// The sender is a parameter rather than fixed, though every caller here passes this.
        /// </summary>
        void OnPropertyChanged(object sender, string propertyName)
        {
            PropertyChanged?.Invoke(sender, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// id
        /// </summary>
        public object Id
        {
            get
            {
                return id;
            }
            set
            {
                // The event fires even when the new value equals the old one.
                id = value;
                OnPropertyChanged(this, nameof(Id));
            }
        }

        /// <summary>
        /// 内容
        /// </summary>
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
                OnPropertyChanged(this, nameof(Text));
            }
        }

        public IdTextModel()
        {

        }

        /// <summary>
        /// Assigns through the setters, so the events run, but no handler can be attached yet
        /// during construction.
        /// </summary>
        public IdTextModel(object id, string text)
        {
            Id = id;
            Text = text;
        }
    }
}
