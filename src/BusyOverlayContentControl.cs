/*
 * A content control that disables its content while it is busy, with the busy state either set
 * directly or mirrored from an attached BusyController. Setting IsBusy runs a change callback that
 * stores the opposite value in IsContentEnabled and announces it through PropertyChanged.
 * Attaching a controller subscribes to its BusyStateChanged event and copies its current IsBusy,
 * so from then on the controller's events drive IsBusy and, through it, IsContentEnabled.
 * Replacing the controller unsubscribes from the old one first, and clearing it resets IsBusy to
 * false.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using caltevia.Common.Utility.Dev.Progress;

namespace caltevia.Common.WPF.Controls.Dev;

public partial class BusyOverlayContentControl : ContentControl, INotifyPropertyChanged
{
    /// <summary>
    /// IsBusy defaults to false, and its change callback keeps IsContentEnabled as its inverse.
    /// </summary>
    public static readonly DependencyProperty IsBusyProperty;
    public static readonly DependencyProperty BusyControllerProperty;

    /// <summary>
    /// A plain field rather than a dependency property, so its changes reach bindings only through
    /// the PropertyChanged event raised in the IsContentEnabled setter.
    /// </summary>
    private bool isContentEnabled;

    /// <summary>
    /// CanCancel has no change callback, and nothing in this class reads it.
    /// </summary>
    public static readonly DependencyProperty CanCancelProperty;

    [method: MethodImpl(MethodImplOptions.NoInlining)]
    public event PropertyChangedEventHandler PropertyChanged;

    [MethodImpl(MethodImplOptions.NoInlining)]
    static BusyOverlayContentControl()
    {
        IsBusyProperty = DependencyProperty.Register("IsBusy", typeof(bool), typeof(BusyOverlayContentControl),
            new PropertyMetadata(false, IsBusyChanged));
        BusyControllerProperty =
            DependencyProperty.Register("BusyController", typeof(BusyController), typeof(BusyOverlayContentControl),
                new FrameworkPropertyMetadata(null, BusyControllerChanged));
        CanCancelProperty = DependencyProperty.Register("CanCancel", typeof(bool), typeof(BusyOverlayContentControl),
            new PropertyMetadata(false));
        // Overriding the default style key makes WPF look up a style keyed by this type, so the
        // control's template comes from that style.
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(BusyOverlayContentControl),
            new FrameworkPropertyMetadata(typeof(BusyOverlayContentControl)));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public BusyOverlayContentControl()
    {
        // IsBusy starts at its default false without a change, so IsBusyChanged never runs for it
        // and the field must start as true here to match.
        isContentEnabled = true;
    }

    public bool IsBusy
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (bool)GetValue(IsBusyProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            SetValue(IsBusyProperty, value);
        }
    }

    public BusyController BusyController
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (BusyController)GetValue(BusyControllerProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            SetValue(BusyControllerProperty, value);
        }
    }

    /// <summary>
    /// With IsBusy set to true, IsContentEnabled becomes false, and with false it becomes true.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void IsBusyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        (d as BusyOverlayContentControl).IsContentEnabled = !(bool)e.NewValue;
    }

    /// <summary>
    /// Forwards the old and new controller to the instance so it can move its subscription.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void BusyControllerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        (d as BusyOverlayContentControl).OnBusyControllerChanged((BusyController)e.OldValue, (BusyController)e.NewValue);
    }

    /// <summary>
    /// The setter raises PropertyChanged on every set, even when the value does not change.
    /// </summary>
    public bool IsContentEnabled
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return isContentEnabled;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            isContentEnabled = value;
            OnPropertyChanged("IsContentEnabled");
        }
    }

    public bool CanCancel
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (bool)GetValue(CanCancelProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            SetValue(CanCancelProperty, value);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnBusyControllerChanged(BusyController oldController, BusyController newController)
    {
        // Unsubscribing keeps a replaced controller from still setting IsBusy on this control.
        if (oldController != null)
        {
            oldController.BusyStateChanged -= BusyController_OnBusyStateChanged;
        }
        if (newController != null)
        {
            newController.BusyStateChanged += BusyController_OnBusyStateChanged;
            // Copying the state right away matters because the event only fires on later changes:
            // attaching a controller that is already busy sets IsBusy to true and IsContentEnabled
            // to false at once.
            IsBusy = newController.IsBusy;
        }
        else
        {
            // With no controller, the control falls back to not busy.
            IsBusy = false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void BusyController_OnBusyStateChanged(object sender, EventArgs e)
    {
        // Assumes the sender is the BusyController that raised the event.
        IsBusy = (sender as BusyController).IsBusy;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnPropertyChanged(string propertyName)
    {
        // Raising only when a handler is attached avoids calling a null delegate.
        if (PropertyChanged != null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
