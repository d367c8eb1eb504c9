/*
 * Defines a View with bindable ItemsSource, Value and TextColor properties, and raises
 * ValueChanged from the Value property's change callback. Reading Value returns the bound value
 * unless a pre-selected value was set on iOS; that value is returned until Value is assigned
 * again. Replacing ItemsSource moves the collection-changed subscription from the old list to the
 * new one when they are observable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Interfaces;
using PriveVel.Utils;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;
using ValueChangedEventArgs = PriveVel.Utils.ValueChangedEventArgs;

namespace PriveVel.Controls.Ancillary
{
    public class WkNumberPicker : View
    {
        /// <summary>
        /// Each replacement calls OnItemsSourceChanged with the old and new lists.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource",
            typeof(IList<string>), typeof(WkNumberPicker), default(IList<string>), BindingMode.OneWay, null,
            OnItemsSourceChanged);

        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value),
            typeof(int),
            typeof(WkNumberPicker),
            0,
            BindingMode.OneWay,
            propertyChanged: OnValueChanged);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(WkNumberPicker), Color.Black);

        private IList<string> itemsSource;

        private int _preSelectedValue;

        public IList<string> ItemsSource
        {
            get => (IList<string>) GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// False means Value returns _preSelectedValue instead of the bound value.
        /// </summary>
        private bool _isSelected = true;

        /// <summary>
        /// Example on iOS: PreSelectedValue = 5 makes Value read 5 while the bound value is 2;
        /// setting Value = 3 makes it read 3 again.
        /// </summary>
        public int Value
        {
            get
            {
                if(_isSelected)
                    return (int) GetValue(ValueProperty);
                return PreSelectedValue;
            }

            set
            {
                _isSelected = true;
                SetValue(ValueProperty, value);
            }
        }

        public int PreSelectedValue
        {
            get => _preSelectedValue;

            set
            {
                // Off iOS this setter returns at once, so _isSelected stays true and Value always
                // reads the bound value.
                if (Xamarin.Forms.Device.RuntimePlatform != "iOS")
                    return;
                _isSelected = false;
                _preSelectedValue = value;
            }
        }

        public Color TextColor
        {
            get => (Color) GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public string FontFamily { get; set; }

        public IWkInputType InputType { get; set; }

        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((WkNumberPicker) bindable).OnItemsSourceChanged((IList) oldValue, (IList) newValue);
        }

        /// <summary>
        /// Reached only through the bindable property, which raises no change when the new value
        /// equals the old one.
        /// </summary>
        private static void OnValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is WkNumberPicker numberPicker)
            {
                numberPicker.ValueChanged?.Invoke(bindable, new ValueChangedEventArgs((int) oldValue, (int) newValue));
            }
        }
        /// <summary>
        /// Either list may be null or not observable; only INotifyCollectionChanged instances are
        /// unsubscribed or subscribed.
        /// </summary>
        private void OnItemsSourceChanged(IList oldValue, IList newValue)
        {
            if (oldValue is INotifyCollectionChanged oldObservableCollection)
            {
                oldObservableCollection.CollectionChanged -=CollectionChanged;
            }

            if (newValue is INotifyCollectionChanged newObservableCollection)
            {
                newObservableCollection.CollectionChanged += CollectionChanged;
            }
        }

        private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
            }
        }
    }
}
