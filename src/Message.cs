/*
 * Holds a timestamp, author and text. Every property set raises PropertyChanged with that
 * property's name, even when the value does not change.
 */
using System;
using System.ComponentModel;

namespace BelraFen
{
  public class Message : INotifyPropertyChanged
    {
        private DateTime _dateTime;
        private string _author;
        private string _text;

        public DateTime dateTime
        {
            get { return _dateTime; }
            set
            {
                _dateTime = value;
                OnPropertyChanged("dateTime");
            }
        }

        public string author
        {
            get { return _author; }
            set
            {
                _author = value;
                OnPropertyChanged("author");
            }
        }

        public string text
        {
            get { return _text; }
            set
            {
                _text = value;
                OnPropertyChanged("text");
            }
        }

        /// <summary>
        /// Stamps the local time. The setters fire during construction, but no handler can be
        /// attached yet.
        /// </summary>
        public Message(string author, string text)
        {
            dateTime = DateTime.Now;
            this.author = author;
            this.text = text;
        }

        /// <summary>
        /// Leaves DateTime.MinValue and null strings until the properties are set.
        /// </summary>
        public Message()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
