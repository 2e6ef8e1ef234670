/*
 * A numeric up/down control: the buttons step Value by Increment, clamped to MinValue or MaxValue,
 * and leaving the text box parses its text into Value. Each Value assignment raises
 * PropertyChanged so bound views refresh.
 */
namespace Operation.Content
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    public partial class UC_mNumericUpDown : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The starting value of 1.0 equals the default MinValue set in the constructor.
        /// </summary>
        private double numericValue = 1.0;

        public UC_mNumericUpDown()
        {
            this.InitializeComponent();
            this.MaxValue = 100.0;
            this.Increment = 1.0;
            this.MinValue = 1.0;
        }

        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            // Values below the minimum clamp to it. For example, with Value 1.5, Increment 1 and
            // MinValue 1, the result 0.5 is below 1, so Value becomes 1.
            double newValue = this.Value - this.Increment;
            if (newValue < this.MinValue)
            {
                this.Value = this.MinValue;
            }
            else
            {
                this.Value = newValue;
            }
        }

        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            // Values above the maximum clamp to it. For example, with Value 99.5, Increment 1 and
            // MaxValue 100, the result 100.5 is above 100, so Value becomes 100.
            double newValue = this.Value + this.Increment;
            if (newValue > this.MaxValue)
            {
                this.Value = this.MaxValue;
            }
            else
            {
                this.Value = newValue;
            }
        }

        private void ValueText_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Typed text is not clamped, so it can set Value outside MinValue and MaxValue.
                this.Value = double.Parse(this.ValueText.Text);
            }
            catch (Exception)
            {
                // Unparseable text, including an empty box, sets Value to 0, which is below the
                // default minimum of 1.
                this.Value = 0.0;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public double Increment { get; set; }

        public DateTime IncrementTime { get; set; }

        public double MaxValue { get; set; }

        public DateTime MaxValueTime { get; set; }

        public double MinValue { get; set; }

        public DateTime MinValueTime { get; set; }

        public double Value
        {
            get
            {
                return this.numericValue;
            }
            set
            {
                // Notification fires on every assignment, even when the value is unchanged.
                this.numericValue = value;
                this.NotifyPropertyChanged("Value");
            }
        }
    }
}
