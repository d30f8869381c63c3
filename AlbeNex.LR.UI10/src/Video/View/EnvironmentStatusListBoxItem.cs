/*
 * Holds one named environment reading for a list box; only Value can change after construction,
 * and each change is announced to bindings through PropertyChanged.
 */
using System;
using System.ComponentModel;

namespace AlbeNex.LR.UI10.Video.View
{
	/// <summary>
	/// An item to be placed in the EnvironmentStatus listbox.
	/// </summary>
	class EnvironmentStatusListBoxItem : INotifyPropertyChanged
	{
		private string _val;

        public event PropertyChangedEventHandler PropertyChanged;

		public EnvironmentStatusListBoxItem(string name, string val, EnvironmentValueType type)
		{
			Name = name;
			Value = val;
			ValueType = type;
		}

        protected void RaisePropertyChangedEvent(String propertyName)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

		public string Name { get; private set; }
		public string Value { get { return _val; } 
							  // Raises the event on every set, even when the new string equals the
							  // old one.
							  set { _val = value; RaisePropertyChangedEvent("Value");} }
		public EnvironmentValueType ValueType { get; private set; }
	}
}
