/*
 * Groups above-threshold horizontal runs, fed row by row by the star extractors, into connected
 * bounding boxes and turns each finished box into an ImageStar. For each row the caller invokes
 * AddRegion once per run, then StartNewLine with the next row number, and Complete after the last
 * row; Stars then holds the result. StarCreator keeps three box lists: activeRegions for boxes
 * that reached the previous row, newRegions for boxes begun on this row, and confirmedRegions for
 * boxes extended on this row. A box that no run of a row touches is closed and becomes a star if
 * its IsValid holds.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// One run of consecutive pixels on a single row, Start to End inclusive, with the flags that
    /// box merging carries forward.
    /// </summary>
    internal struct StarLineRegion
    {
        private int start;
        private int end;
        private bool isValid;
        private bool hasHighValues;

        public StarLineRegion(int start, int end, bool isValid, bool hasHighValues)
        {
            this.start = start;
            this.end = end;
            this.isValid = isValid;
            this.hasHighValues = hasHighValues;
        }

        public int Start
        {
            get { return start; }
        }

        public int End
        {
            get { return end; }
        }

        public bool IsValid
        {
            get { return this.isValid; }
        }

        public bool HasHighValues
        {
            get { return this.hasHighValues; }
        }

    }

    /// <summary>
    /// Bounding box of runs joined across rows; xStart is the midpoint of the first run and xEnd
    /// the midpoint of the latest added run.
    /// </summary>
    internal class StarBox
    {
        private int startLine;
        private int endLine;
        private int xMin;
        private int xMax;
        private double xStart;
        private double xEnd;
        private bool isValid;
        private bool isCombo;
        private bool hasHighValues;

        private StarBox(StarBox box)
        {
            this.startLine = box.startLine;
            this.endLine = box.endLine;
            this.xMin = box.xMin;
            this.xMax = box.xMax;
            this.isValid = box.isValid;
            this.xStart = box.xStart;
            this.xEnd = box.xEnd;
            this.isCombo = box.IsCombo;
            this.hasHighValues = box.hasHighValues;
        }

        public StarBox(int line, StarLineRegion region)
        {
            this.startLine = line;
            this.endLine = line;
            this.xMin = region.Start;
            this.xMax = region.End;
            this.isValid = region.IsValid;
            this.xStart = Equation.Mid(xMin, xMax);
            this.xEnd = this.xStart;
            this.isCombo = false;
            this.hasHighValues = region.HasHighValues;
        }

        /// <summary>
        /// A run joins when it overlaps the box's accumulated column span, touching ends included:
        /// a box spanning 10..14 accepts 14..20 but not 15..20. Joining widens the span, moves
        /// endLine to the run's row, makes isValid stick at false and hasHighValues stick at true.
        /// </summary>
        public bool TryAdd(int line, StarLineRegion region)
        {
            if (region.End < this.xMin)
            {
                return false;
            }

            if (region.Start > this.xMax)
            {
                return false;
            }

            this.endLine = line;
            if (region.Start < this.xMin)
            {
                this.xMin = region.Start;
            }

            if (region.End > this.xMax)
            {
                this.xMax = region.End;
            }

            this.xEnd = Equation.Mid(region.Start, region.End);

            if (!region.IsValid)
            {
                this.isValid = false;
            }

            if (region.HasHighValues)
            {
                this.hasHighValues = true;
            }

            return true;
        }

        public ImageStar CreateStar()
        {
            // Width and height are end minus start, so a one-pixel run gives 0 for both. Example:
            // columns 10..14 over rows 3..5 give width 4, height 2, centre (12, 4) and r = sqrt(4
            // + 1) ≈ 2.24.
            var width = this.xMax - this.xMin;
            var height = this.endLine - this.startLine;

            double halfWidth = 0.5 * width;
            double halfHeight = 0.5 * height;
            var x = this.xMin + halfWidth;
            var y = this.startLine + halfHeight;
            var r = Math.Sqrt(halfWidth * halfWidth + halfHeight * halfHeight);

            return new ImageStar(x, y, width, height, r, xStart, xEnd);
        }

        /// <summary>
        /// Merges boxes that one region touched into one bounding box; returns null for an empty
        /// list. The result is valid only if every box is valid, and high-valued if any box is.
        /// </summary>
        public static StarBox Combine(IArray<StarBox> boxes)
        {
            int count = boxes.Count;
            if (count == 0)
            {
                return null;
            }

            // Line and column extents and the flags are merged below; xStart and xEnd stay those
            // of the first box.
            var result = new StarBox(boxes[0]);
            result.isCombo = true;

            for (int i = 1; i < count; ++i)
            {
                var box = boxes[i];
                if (box.startLine < result.startLine)
                {
                    result.startLine = box.startLine;
                }

                if (box.endLine > result.endLine)
                {
                    result.endLine = box.endLine;
                }

                if (box.xMin < result.xMin)
                {
                    result.xMin = box.xMin;
                }
                if (box.xMax > result.xMax)
                {
                    result.xMax = box.xMax;
                }

                if (!box.isValid)
                {
                    result.isValid = false;
                }

                if (box.hasHighValues)
                {
                    result.hasHighValues = true;
                }
            }

            return result;
        }

        public override string ToString()
        {
            return string.Format("Y:{0}->{1}  X:{2}->{3}", this.startLine, this.endLine, this.xMin, this.xMax);
        }

        /// <summary>
        /// A box yields a star only if none of its runs was invalid and at least one had high
        /// values.
        /// </summary>
        public bool IsValid 
        { 
            get
            {
                return this.isValid && this.hasHighValues;
            }
        }

        public bool IsCombo
        {
            get
            {
                return this.isCombo;
            }
        }

        public int EndLine
        {
            get
            {
                return this.endLine;
            }
        }

    }

    internal class StarCreator
    {
        /// <summary>
        /// Boxes begun on the current row; StartNewLine makes them active for the next row.
        /// </summary>
        private SimpleArray<StarBox> newRegions;
        private SimpleArray<StarBox> activeRegions;
        /// <summary>
        /// Boxes extended by exactly one run on the current row; being out of activeRegions, they
        /// cannot be joined by a later run of the same row, which then starts its own box.
        /// </summary>
        private SimpleArray<StarBox> confirmedRegions;
        private SimpleArray<IImageStar> stars;
        /// <summary>
        /// Reused buffer of the boxes one run overlapped; cleared at the start of each AddRegion.
        /// </summary>
        private SimpleArray<StarBox> addedBoxes;

        public StarCreator()
        {
            this.newRegions = new SimpleArray<StarBox>();
            this.activeRegions = new SimpleArray<StarBox>();
            this.confirmedRegions = new SimpleArray<StarBox>();
            this.stars = new SimpleArray<IImageStar>();
            this.addedBoxes = new SimpleArray<StarBox>();
        }

        /// <summary>
        /// Stars is replaced rather than cleared, so an array returned by an earlier extraction
        /// keeps its stars.
        /// </summary>
        public void Reset()
        {
            this.newRegions.Clear();
            this.activeRegions.Clear();
            this.confirmedRegions.Clear();
            this.stars = new SimpleArray<IImageStar>();
        }

        public void StartNewLine(int lineNum)
        {
            // Boxes left here were not extended on the finished row, except merged boxes, which
            // AddRegion keeps in activeRegions; a merged box whose EndLine is that row stays open,
            // every other box is closed and becomes a star if valid.
            foreach (var box in this.activeRegions)
            {
                if (box.IsCombo)
                {
                    if (box.EndLine == lineNum - 1)
                    {
                        confirmedRegions.Add(box);
                    }
                    else
                    {
                        if (box.IsValid)
                        {
                            this.stars.Add(box.CreateStar());
                        }
                    }
                }
                else
                {
                    if (box.IsValid)
                    {
                        this.stars.Add(box.CreateStar());
                    }
                }
            }

            this.activeRegions.Clear();
            this.activeRegions.AddRange(newRegions);
            this.activeRegions.AddRange(confirmedRegions);

            this.newRegions.Clear();
            this.confirmedRegions.Clear();
        }

        public void AddRegion(int lineID, StarLineRegion region)
        {
            this.addedBoxes.Clear();
            
            int count;
            int i;
            StarBox box;
            // Removing the match and stepping i and count back keeps the scan on the next box, so
            // every active box the run overlaps is collected.
            for (count = this.activeRegions.Count, i = 0; i < count; ++i)
            {
                box = this.activeRegions[i];
                if (box.TryAdd(lineID, region)) // core logic in here
                {
                    this.addedBoxes.Add(box);
                     // remove it from its orginal position
                    this.activeRegions.RemoveAt(i);
                    --count;
                    --i;
                    
                }
            }

            // No overlap: the run starts a new box.
            if (this.addedBoxes.Count == 0)
            {
                this.newRegions.Add(new StarBox(lineID, region));
                return;
            }

            // Exactly one overlap: the box, already extended by TryAdd, waits in confirmedRegions
            // until the row ends.
            if (addedBoxes.Count == 1)
            {
                this.confirmedRegions.Add(this.addedBoxes[0]);
                return;
            }

            // merge box into one
            var block = StarBox.Combine(this.addedBoxes);
            // Several overlaps: the merged box goes back into activeRegions so later runs of the
            // same row can still join it; StartNewLine recognises it by IsCombo and EndLine.
            this.activeRegions.Insert(0, block);// add at the front, as its smaller
        }

        /// <summary>
        /// With the extractors, which call StartNewLine after every row, each open box is in
        /// activeRegions by now; confirmedRegions is cleared without producing stars.
        /// </summary>
        public void Complete()
        {
            foreach (var box in this.activeRegions)
            {
                if (box.IsValid)
                {
                    this.stars.Add(box.CreateStar());
                }
            }

            foreach (var box in this.newRegions)
            {
                if (box.IsValid)
                {
                    this.stars.Add(box.CreateStar());
                }
            }

            this.newRegions.Clear();
            this.activeRegions.Clear();
            this.confirmedRegions.Clear();
        }

        public IArray<IImageStar> Stars
        {
            get
            {
                return this.stars;
            }
        }
    }
}
