/*
 * Keeps a border color and border size in fields, defaulting to black and 1. It raises
 * PropertyChanging before and PropertyChanged after each stored change, so listeners can see both
 * the old and the new value.
 */
using System.ComponentModel;
using System.Drawing;

namespace BriveVik.Theming.Winforms.FlatStyleSupport {
	public interface IFlatAppearance {
		Color BorderColor { get; set; }
		int BorderSize { get; set; }

	}

	public class FlatAppearanceStub: IFlatAppearance, INotifyPropertyChanging, INotifyPropertyChanged {
		public Color BorderColor {
			get { return _BorderColor; }
			set {
				// Setting the current value again returns early, so no event fires when nothing
				// changes.
				if(_BorderColor==value)
					return;
				if(PropertyChanging!=null)
					PropertyChanging(this, new PropertyChangingEventArgs("BorderColor"));
				_BorderColor = value;
				if(PropertyChanged!=null)
					PropertyChanged(this, new PropertyChangedEventArgs("BorderColor"));
			}
		}

		public int BorderSize {
			get { return _BorderSize; }
			set {
				if(_BorderSize==value)
					return;
				if(PropertyChanging!=null)
					PropertyChanging(this, new PropertyChangingEventArgs("BorderSize"));
				_BorderSize = value;
				if(PropertyChanged!=null)
					PropertyChanged(this, new PropertyChangedEventArgs("BorderSize"));
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;
		public event PropertyChangedEventHandler PropertyChanged;

		Color _BorderColor = Color.Black;
		int _BorderSize = 1;
	}
}
