/*
 * Message window that shows a version label and text set through SetTb, and holds a bindable Items
 * list of MyItem. Each of its two buttons raises one of its events and then closes the window. One
 * event passes the checkbox state, the other passes nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Photo_APP
{
    /// <summary>
    /// Interaction logic for MesBox.xaml
    /// </summary>
    public partial class MesBox : Window
    {
		/// <summary>
		/// Raised by Button_Click_1 with the checkbox state at the moment of the click.
		/// </summary>
		public delegate void Handle(bool ischeck);
		public event Handle eventhandle;
		/// <summary>
		/// Raised by Button_Click without arguments.
		/// </summary>
		public delegate void UpdateHandle();
		public event UpdateHandle Updateventhandle;
		public MesBox()
		{
			InitializeComponent();
			this.Items = new ObservableCollection<MyItem>();
			// The window is its own DataContext, so XAML bindings resolve against Items and its
			// other public members.
			this.DataContext = this;
		}

		/// <summary>
		/// item集合
		/// </summary>
		public ObservableCollection<MyItem> Items { get; set; }

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			// Subscribers run before the window closes.
			Updateventhandle();
			this.Close();
		}
		private void Button_Click_1(object sender, RoutedEventArgs e)
		{
			eventhandle(this.cb.IsChecked.Value);
			this.Close();
		}
		public void SetTb(string txt,string Version)
		{
			version.Content = Version;
			tbtxt.Text = txt;
		}
		/// <summary>
		/// Each setter raises PropertyChanged with its own property name, even when the value is
		/// unchanged, so bound views refresh.
		/// </summary>
		public class MyItem : INotifyPropertyChanged
		{
			private string _imgsouce;
			public string IMGSOUCE
			{
				get { return _imgsouce; }
				set
				{
					_imgsouce = value;
					this.OnPropertyChanged("IMGSOUCE");
				}
			}
			private string _path;
			public string Path
			{
				get { return _path; }
				set
				{
					_path= value;
					this.OnPropertyChanged("Path");
				}
			}

			public event PropertyChangedEventHandler PropertyChanged;
			protected virtual void OnPropertyChanged(string propertyName)
			{
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}
        }
    }
}
