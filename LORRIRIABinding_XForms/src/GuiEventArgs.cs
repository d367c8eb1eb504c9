/*
 * Event data holding an integer and an ApiError, fixed at construction and exposed read-only.
 */
using DE.Velviren.Android.Lorriria.Enums;
using System;

namespace DE.Velviren.Android.Lorriria
{
    public class GuiEventArgs : EventArgs
    {
        private int p0;
        private ApiError p1;

        public GuiEventArgs(int p0, ApiError p1)
        {
            this.p0 = p0;
            this.p1 = p1;
        }

        /// <summary>
        /// No setters exist, so subscribers cannot alter either value.
        /// </summary>
        public int P0 { get => p0; }
        public ApiError P1 { get => p1; }
    }
}
