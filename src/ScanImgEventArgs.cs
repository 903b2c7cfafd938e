/*
 * Carries one scan notification: the name of a saved page, or an empty name with IsFinish set when
 * the run ends.
 */
using System;

namespace LorroLor.src
{
    public class ScanImgEventArgs : EventArgs
    {
        public string ImagePath { get; }
        public bool IsFinish { get; }

        public ScanImgEventArgs(string imagePath, bool isFinish)
        {
            ImagePath = imagePath;
            IsFinish = isFinish;
        }
    }
}
