using UnityEngine;

    public class TrackPiece
    {
        public GameObject TrackPieceGO { get; set; }
        public int LocationX { get; set; }
        public int LocationY { get; set; }
        public int OrderNumber { get; set; }
        public int PieceType { get; set; }
        public int PieceStyle { get; set; }
        public int Rotation { get; set; }
        public TrackPieceExits Exits { get; set; }
        public int[] PieceSize { get; set; }
    }

    public class TrackPieceExits
    {
        public int TrackType { get; set; }
        public int TrackRotation { get; set; }
        public bool[] Exits { get; set; }

        /// <summary>
        /// Rotates the piece to show the correct exits
        /// </summary>
        /// <param name="rotation">The number of times to rotate the piece</param>
        public void RotatePieceTo(int rotation)
        {
            // Each pass shifts every exit one slot down, with slot 0 wrapping to 3; e.g. [T,F,F,F]
            // becomes [F,F,F,T]. Zero or a negative count leaves Exits unchanged.
            for (var o = 0; o < rotation; o++)
            {
                // put the array into a temporary array
                var tempArray = new bool[4];
                // tempArray always has four slots, so an Exits array longer than four throws.
                for (var i = 0; i < this.Exits.Length; i++)
                {
                    //rotate down the track exits.
                    tempArray[i == 0 ? 3 : i-1] = this.Exits[i];
                }
                // restore the new values.
                this.Exits = tempArray;
            }
        }
    }
