/*
 * Turns layout rules given to one view into position constraints for a Xamarin.Forms
 * RelativeLayout. AddRule maps each rule to a function that computes a candidate X or Y from a
 * pivot view, or from the parent when there is no pivot, and files it under the horizontal or
 * vertical list. XConstraint and YConstraint wrap each list in a function that takes the largest
 * candidate, never less than the shared static X0 or Y0. The constraints are evaluated against the
 * parent on each layout, so positions follow the pivots' current bounds.
 */
using System;
using System.Collections.Generic;
using Interfaces;
using JalreRio;
using Xamarin.Forms;

namespace PriveVel
{
    public class WkLayoutParams
    {
        /// <summary>
        /// Negative size markers: the position functions below divide Width or Height by density,
        /// and any negative result makes them measure the view instead of using a fixed size.
        /// </summary>
        public const int MatchParent = -1;
        public const int WrapContent = -2;

        /// <summary>
        /// Static, so one floor for X and Y is shared by every instance and read each time a
        /// constraint is evaluated.
        /// </summary>
        public static double X0;
        public static double Y0;
        private readonly View _view;

        /// <summary>
        /// Asks the view for its requested width with the parent's size as the limit; returns -1
        /// when there is no view.
        /// </summary>
        private static double getWidth(RelativeLayout parent, View view)
        {
            if (view == null) return -1;
            return view.Measure(parent.Width, parent.Height, MeasureFlags.None).Request.Width;
        }

        private static double getHeight(RelativeLayout parent, View view)
        {
            if (view == null) return -1;
            return view.Measure(parent.Width, parent.Height, MeasureFlags.None).Request.Height;
        }

        public WkLayoutParams(View view, int w, int h)
        {
            _view = view;
            Width = w;
            Height = h;
        }

        public int Width { get; }
        public int Height { get; }

        /// <summary>
        /// The lambda holds the list itself, so rules added after the constraint is read still
        /// count; with no X rules the result is simply X0.
        /// </summary>
        public Constraint XConstraint => Constraint.RelativeToParent(FuncGetMax(funcListX, X0));
        public Constraint YConstraint => Constraint.RelativeToParent(FuncGetMax(funcListY, Y0));

        private readonly List<Func<RelativeLayout, double>> funcListX = new List<Func<RelativeLayout, double>>();
        private readonly List<Func<RelativeLayout, double>> funcListY = new List<Func<RelativeLayout, double>>();

        /// <summary>
        /// Integer overload for callers that hold rule codes as ints; a value with no matching case
        /// reaches the default branch and throws.
        /// </summary>
        public void AddRule(int layoutRule, IWkGrafikElement ePivot) => AddRule((WkLayoutRulesAdapter.LayoutRules)layoutRule, ePivot);

        public void AddRule(WkLayoutRulesAdapter.LayoutRules layoutRule, IWkGrafikElement ePivot = null)
        {
            // A pivot that is not a View becomes null, and each position function then measures
            // against the parent instead.
            var vPivot = ePivot as View;
            switch (layoutRule)
            {
                case WkLayoutRulesAdapter.LayoutRules.RightOf: funcListX.Add(RightOfFunc(vPivot)); break;
                case WkLayoutRulesAdapter.LayoutRules.LeftOf: funcListX.Add(LeftOfFunc(vPivot)); break;
                case WkLayoutRulesAdapter.LayoutRules.Below: funcListY.Add(BelowFunc(vPivot)); break;
                case WkLayoutRulesAdapter.LayoutRules.AlignParentRight: funcListX.Add(AlignParentRightFunc(vPivot)); break;
                case WkLayoutRulesAdapter.LayoutRules.AlignParentLeft: funcListX.Add(AlignParentLeftFunc(vPivot)); break;
                case WkLayoutRulesAdapter.LayoutRules.AlignLeft: funcListX.Add(AlignLeftFunc(vPivot)); break;
                case WkLayoutRulesAdapter.LayoutRules.AlignRight: funcListX.Add(AlignRightFunc(vPivot)); break;
                case WkLayoutRulesAdapter.LayoutRules.AlignTop: funcListY.Add(AlignTopFunc(vPivot)); break;
                case WkLayoutRulesAdapter.LayoutRules.Above: funcListY.Add(AboveFunc(vPivot)); break;
                case WkLayoutRulesAdapter.LayoutRules.CenterInParent:
                    funcListX.Add(CenterHorizontalFunc(vPivot));
                    funcListY.Add(CenterVerticalFunc(vPivot));
                    break;
                case WkLayoutRulesAdapter.LayoutRules.CenterHorizontal: funcListX.Add(CenterHorizontalFunc(vPivot)); break;
                case WkLayoutRulesAdapter.LayoutRules.CenterVertical: funcListY.Add(CenterVerticalFunc(vPivot)); break;

                // Rules with no case here, such as AlignBaseline, AlignBottom, AlignParentTop and
                // the Start/End rules, throw rather than being ignored.
                default: throw new NotImplementedException("LayoutRule: " + layoutRule.ToString());
            }
        }


        /// <summary>
        /// The result is the largest candidate that beats minVal. For example, candidates 40 and 68
        /// with minVal 0 give 68, and with no candidates the result is minVal.
        /// </summary>
        Func<RelativeLayout, double> FuncGetMax(List<Func<RelativeLayout, double>> list, double minVal)
        {
            return (p) =>
            {
                double aktVal = minVal;
                double val;
                foreach (var func in list)
                {
                    if ((val = func(p)) > aktVal)
                        aktVal = val;
                }
                return aktVal;
            };
        }

        /// <summary>
        /// Top edge just under the pivot: pivot Y plus height, the pivot's bottom margin and this
        /// view's top margin.
        /// </summary>
        Func<RelativeLayout, double> BelowFunc(View vPivot = null)
        {
            return (parent) =>
            {
                View v = vPivot ?? parent;
                return v.Y + v.Height + v.Margin.Bottom + _view.Margin.Top; ;
            };
        }

        Func<RelativeLayout, double> AlignTopFunc(View vPivot = null)
        {
            return (parent) =>
            {
                View v = vPivot ?? parent;
                return v.Y + _view.Margin.Top - v.Margin.Top;
            };
        }

        /// <summary>
        /// Stepping up from the pivot's top needs this view's own height, so a fixed Height is
        /// scaled by density and a negative one triggers a measure.
        /// </summary>
        Func<RelativeLayout, double> AboveFunc(View vPivot = null)
        {
            return (parent) =>
            {
                View v = vPivot ?? parent;
                double hView = ((double)Height) / WkEnvironment.Instance.Density;
                if (hView < 0) hView = getHeight(parent, _view);
                return v.Y - _view.Margin.Bottom - v.Margin.Top - hView;
            };
        }

        /// <summary>
        /// For example, a pivot at X 10 with width 50, right margin 5 and this view's left margin 3
        /// gives 10 + 50 + 5 + 3 = 68.
        /// </summary>
        Func<RelativeLayout, double> RightOfFunc(View vPivot = null)
        {
            return (parent) =>
            {
                View v = vPivot ?? parent;
                return v.X + v.Width + v.Margin.Right + _view.Margin.Left;
            };
        }

        /// <summary>
        /// For example, Width 100 at density 2 is 50, so a pivot at X 200 with left margin 4 and
        /// this view's right margin 6 gives 200 − 50 − 4 − 6 = 140. A Width of 0 stays 0 and is not
        /// measured.
        /// </summary>
        Func<RelativeLayout, double> LeftOfFunc(View vPivot = null)
        {
            return (parent) =>
            {
                View v = vPivot ?? parent;
                double hView = ((double)Width) / WkEnvironment.Instance.Density;
                if (hView < 0) hView = getWidth(parent, _view);
                return v.X - hView - v.Margin.Left - _view.Margin.Right;
            };
        }

        /// <summary>
        /// Puts this view's right edge at the pivot's right edge, and also pulls it in by the
        /// global padding when the pivot is a WkLayout.
        /// </summary>
        Func<RelativeLayout, double> AlignParentRightFunc(View vPivot = null)
        {
            return (parent) =>
            {
                View v = vPivot ?? parent;
                double hView = ((double)Width) / WkEnvironment.Instance.Density;
                if (hView < 0) hView = getWidth(parent, _view);
                double newX = v.X + v.Width - hView - _view.Margin.Right;
                if (v is WkLayout) newX -= XFormsWkResources.Instance.GlobalPadding;
                return newX;
            };
        }

        /// <summary>
        /// Unlike AlignParentRight, this adds the pivot's right margin and applies no padding.
        /// </summary>
        Func<RelativeLayout, double> AlignRightFunc(View vPivot = null)
        {
            return (parent) =>
            {
                View v = vPivot ?? parent;
                double hView = ((double)Width) / WkEnvironment.Instance.Density;
                if (hView < 0) hView = getWidth(parent, _view);
                return v.X + v.Width + v.Margin.Right - hView - _view.Margin.Right;
            };
        }

        /// <summary>
        /// Starts at the pivot's X and adds the global padding when the pivot is a WkLayout.
        /// </summary>
        Func<RelativeLayout, double> AlignParentLeftFunc(View vPivot = null)
        {
            return (parent) =>
            {
                View v = vPivot ?? parent;
                double x = v.X;
                if (v is WkLayout) x += XFormsWkResources.Instance.GlobalPadding;
                return x;
            };
        }

        Func<RelativeLayout, double> AlignLeftFunc(View vPivot = null)
        {
            return (parent) =>
            {
                View v = vPivot ?? parent;
                return v.X - v.Margin.Left;
            };
        }

        /// <summary>
        /// For example, a pivot at X 0 with width 300 and a view 100 wide gives 0 + (300 − 100) / 2
        /// = 100, less the global padding if the pivot is a WkLayout.
        /// </summary>
        Func<RelativeLayout, double> CenterHorizontalFunc(View vPivot = null)
        {
            return (parent) =>
            {
                View v = vPivot ?? parent;
                var w = ((double)Width) / WkEnvironment.Instance.Density;
                if (w < 0) w = getWidth(parent, _view);
                double newX = v.X + (v.Width - w) / 2;
                if (v is WkLayout) newX -= XFormsWkResources.Instance.GlobalPadding;
                return newX;
            };
        }

        /// <summary>
        /// Like the horizontal case but with no padding, and it subtracts this view's top margin.
        /// </summary>
        Func<RelativeLayout, double> CenterVerticalFunc(View vPivot = null)
        {
            return (parent) =>
            {
                View v = vPivot ?? parent;
                double h = ((double)Height) / WkEnvironment.Instance.Density;
                if (h < 0) h = getHeight(parent, _view);
                return v.Y + (v.Height - h) / 2 - _view.Margin.Top;
            };
        }



        /// <summary>
        /// Returns the pivot's X as it stands, or the parent's X without a pivot, with no margins
        /// applied.
        /// </summary>
        static Func<RelativeLayout, double> SameXFunc(View vPivot = null)
        {
            return (parent) =>
            {
                View v = vPivot ?? parent;
                return v.X;
            };
        }

        static Func<RelativeLayout, double> SameYFunc(View vPivot = null)
        {
            return (parent) =>
            {
                View v = vPivot ?? parent;
                return v.Y;
            };
        }
    }
}
