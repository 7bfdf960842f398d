/*
 * A circular progress display whose template must supply an Arc named part_Arc and a TextBlock
 * named part_PercentageTextBlock. OnApplyTemplate finds both parts, throws if either is missing,
 * and then syncs them to the current Value. Each later change of Value starts a storyboard that
 * animates the arc's Angle and the internal ValueInternal property towards the new value over 0.3
 * seconds. Value is a fraction of a full turn, scaled by 359.999 degrees. The remaining properties
 * hold styles, a cancel command, text and stroke settings for the template, and none of them has a
 * change callback.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace caltevia.Common.WPF.Controls.Dev;

public class CircularProgressSpinner : Control
{
    /// <summary>
    /// No change callback; it is only stored.
    /// </summary>
    public static readonly DependencyProperty CancelButtonStyleProperty;
    public static readonly DependencyProperty CancelCommandProperty;

    /// <summary>
    /// Stays null until OnApplyTemplate, so ValueChanged checks it before animating.
    /// </summary>
    private Arc arc;

    private TextBlock percentageTextBlock;
    public static readonly DependencyProperty InfoTextBlockStyleProperty;

    public static readonly DependencyProperty InfoTextProperty;

    /// <summary>
    /// No change callback, so this class does not switch modes on its own.
    /// </summary>
    public static readonly DependencyProperty IsIndeterminateProperty;

    public static readonly DependencyProperty PercentageTextBlockStyleProperty;

    /// <summary>
    /// Defaults to 50 and, like StrokeThickness, is marked AffectsRender, so a change triggers a
    /// new render pass.
    /// </summary>
    public static readonly DependencyProperty RadiusProperty;

    /// <summary>
    /// Defaults to Brushes.White, which is frozen and shared by every instance until one sets its
    /// own brush.
    /// </summary>
    public static readonly DependencyProperty StrokeProperty;

    public static readonly DependencyProperty StrokeThicknessProperty;

    /// <summary>
    /// Holds the target value; only ValueInternal and the arc's angle are animated, so reading
    /// Value gives the last value set, not the animated one.
    /// </summary>
    public static readonly DependencyProperty ValueProperty;

    /// <summary>
    /// Written by the value animation in ValueChanged, so it moves from the old to the new Value
    /// over 0.3 seconds.
    /// </summary>
    internal static readonly DependencyProperty ValueInternalProperty;

    public Style CancelButtonStyle
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (Style)GetValue(CancelButtonStyleProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            SetValue(CancelButtonStyleProperty, value);
        }
    }

    public ICommand CancelCommand
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (ICommand)GetValue(CancelCommandProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            SetValue(CancelCommandProperty, value);
        }
    }

    public Style InfoTextBlockStyle
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (Style)GetValue(InfoTextBlockStyleProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            SetValue(InfoTextBlockStyleProperty, value);
        }
    }

    public string InfoText
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (string)GetValue(InfoTextProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            SetValue(InfoTextProperty, value);
        }
    }

    public bool IsIndeterminate
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (bool)GetValue(IsIndeterminateProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            SetValue(IsIndeterminateProperty, value);
        }
    }

    public Style PercentageTextBlockStyle
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (Style)GetValue(PercentageTextBlockStyleProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            SetValue(PercentageTextBlockStyleProperty, value);
        }
    }

    public double Radius
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (double)GetValue(RadiusProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            SetValue(RadiusProperty, value);
        }
    }

    public Brush Stroke
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (Brush)GetValue(StrokeProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            SetValue(StrokeProperty, value);
        }
    }

    public double StrokeThickness
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (double)GetValue(StrokeThicknessProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            SetValue(StrokeThicknessProperty, value);
        }
    }

    public double Value
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (double)GetValue(ValueProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            SetValue(ValueProperty, value);
        }
    }

    internal double ValueInternal
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (double)GetValue(ValueInternalProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            SetValue(ValueInternalProperty, value);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static CircularProgressSpinner()
    {
        CancelButtonStyleProperty =
            DependencyProperty.Register("CancelButtonStyle", typeof(Style), typeof(CircularProgressSpinner),
                new PropertyMetadata(null));
        CancelCommandProperty = DependencyProperty.Register("CancelCommand", typeof(ICommand),
            typeof(CircularProgressSpinner), new PropertyMetadata(null));
        InfoTextBlockStyleProperty =
            DependencyProperty.Register("InfoTextBlockStyle", typeof(Style), typeof(CircularProgressSpinner),
                new PropertyMetadata(null));
        InfoTextProperty = DependencyProperty.Register("InfoText", typeof(string), typeof(CircularProgressSpinner),
            new PropertyMetadata(null));
        IsIndeterminateProperty = DependencyProperty.Register("IsIndeterminate", typeof(bool),
            typeof(CircularProgressSpinner), new FrameworkPropertyMetadata(false));
        PercentageTextBlockStyleProperty = DependencyProperty.Register("PercentageTextBlockStyle", typeof(Style),
            typeof(CircularProgressSpinner), new PropertyMetadata(null));
        RadiusProperty = DependencyProperty.Register("Radius", typeof(double), typeof(CircularProgressSpinner),
            new FrameworkPropertyMetadata(50.0, FrameworkPropertyMetadataOptions.AffectsRender));
        StrokeProperty = DependencyProperty.Register("Stroke", typeof(Brush), typeof(CircularProgressSpinner),
            new FrameworkPropertyMetadata(Brushes.White));
        StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(double),
            typeof(CircularProgressSpinner),
            new FrameworkPropertyMetadata(5.0, FrameworkPropertyMetadataOptions.AffectsRender));
        // ValueChanged runs on each change of Value, including before the template exists.
        ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(CircularProgressSpinner),
            new PropertyMetadata(0.0, ValueChanged));
        ValueInternalProperty = DependencyProperty.Register("ValueInternal", typeof(double), typeof(CircularProgressSpinner),
            new PropertyMetadata(0.0));
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CircularProgressSpinner),
            new FrameworkPropertyMetadata(typeof(CircularProgressSpinner)));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // The "as" cast means an element named part_Arc of another type counts as missing.
        arc = Template.FindName("part_Arc", this) as Arc;
        if (arc == null)
        {
            // The throw stops template application, so past this point both part fields are
            // non-null.
            throw new XamlParseException("CircularProgressSpinner control doesn\\'t have 'part_Arc' field in template.");
        }
        percentageTextBlock = Template.FindName("part_PercentageTextBlock", this) as TextBlock;
        if (percentageTextBlock == null)
        {
            throw new XamlParseException(
                "CircularProgressSpinner control doesn\\'t have 'part_PercentageTextBlock' field in template.");
        }
        // Brings the parts to a Value set before the template was applied.
        ValueChanged(this, default(DependencyPropertyChangedEventArgs));
    }

    /// <summary>
    /// Reads spinner.Value rather than e.NewValue, so the call from OnApplyTemplate with default
    /// event arguments still animates to the right value.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        CircularProgressSpinner spinner = d as CircularProgressSpinner;
        // Changes made before the template is applied wait for OnApplyTemplate, which starts the
        // same animation towards the Value held then.
        if (spinner != null && spinner.arc != null && spinner.percentageTextBlock != null)
        {
            // A Value of 0.5 animates to 179.9995 degrees, and 1 to 359.999, just short of a
            // closed circle. With no From, each animation starts from the arc's current animated
            // angle, so a change made mid-animation continues smoothly from where the arc is.
            DoubleAnimation angleAnimation = new DoubleAnimation
            {
                To = spinner.Value * 359.999, Duration = new Duration(TimeSpan.FromSeconds(0.3))
            };
            DoubleAnimation valueAnimation = new DoubleAnimation
            {
                To = spinner.Value,
                Duration = new Duration(TimeSpan.FromSeconds(0.3))
            };
            // The angle animation targets the arc part, while the value animation targets this
            // control's own ValueInternal.
            Storyboard.SetTarget(angleAnimation, spinner.arc);
            Storyboard.SetTarget(valueAnimation, spinner);
            Storyboard.SetTargetProperty(angleAnimation,
                new PropertyPath(Arc.AngleProperty));
            Storyboard.SetTargetProperty(valueAnimation, new PropertyPath(ValueInternalProperty));
            // A new storyboard is built for each change, and beginning it on the same properties
            // replaces the running animations. With the default HoldEnd fill, the final values
            // stay in place after 0.3 seconds.
            new Storyboard
            {
                // Both animations share the same 0.3 second duration, so ValueInternal and the arc
                // angle arrive together.
                Children = { valueAnimation, angleAnimation }
            }.Begin();
        }
    }
}
