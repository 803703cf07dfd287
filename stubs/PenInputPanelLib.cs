// Stand-in for the Windows pen input panel (the PenInputPanelLib COM library), a device service
// that these machines lack. It holds only the members InkInput calls and keeps what it was last
// told: the attached window, the visibility and the position. It shows nothing.
namespace PenInputPanelLib
{
    public enum CorrectionPosition
    {
        CorrectionPosition_Auto = 0,
        CorrectionPosition_Bottom = 1,
        CorrectionPosition_Top = 2
    }

    public class TextInputPanelClass
    {
        private long attachedEditWindow;
        private int inPlaceVisibility;
        private int inPlaceX;
        private int inPlaceY;
        private CorrectionPosition inPlaceCorrectionPosition;

        public int AttachedEditWindow32
        {
            get { return (int)this.attachedEditWindow; }
            set { this.attachedEditWindow = value; }
        }

        public long AttachedEditWindow64
        {
            get { return this.attachedEditWindow; }
            set { this.attachedEditWindow = value; }
        }

        public void SetInPlaceVisibility(int visible)
        {
            this.inPlaceVisibility = visible;
        }

        public void SetInPlacePosition(int x, int y, CorrectionPosition position)
        {
            this.inPlaceX = x;
            this.inPlaceY = y;
            this.inPlaceCorrectionPosition = position;
        }
    }
}
