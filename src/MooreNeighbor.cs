using System.Collections.Generic;
using UnityEngine;

public static class MooreNeighbor
{
    /// <summary>
    /// Maps a neighbour's offset from the target to the next offset clockwise. Rows grow downward,
    /// so (0,-1) is up. Only the eight neighbour offsets are keys.
    /// </summary>
    static readonly Dictionary<Point, Point> clockwiseOffset = new Dictionary<Point, Point>
    {
        {new Point(1, 0), new Point(1, -1)},//Right = Up-Right
		{new Point(1, -1), new Point(0, -1)},//right + up = Up
		{new Point(0, -1), new Point(-1,-1)},//up = Up-Left
		{new Point(-1,-1), new Point(-1, 0)},//Up-Left = left
		{new Point(-1, 0), new Point(-1, 1)},// left = Down-Left
		{new Point(-1, 1), new Point(0, 1)},// Down-left = Down
		{new Point(0, 1),new Point(1, 1)},// Down = Down-Right
		{new Point(1, 1), new Point(1, 0)}// Down-Right = Right
    };

    /// <summary>
    ///detect contours from the numeric matrix
    ///returns a list of contours, where each contours is a list of continous pixels
    ///</summary>
    public static List<List<Vector2>> FindBorders(float[,] matrix)
    {
        List<List<Vector2>> result = new List<List<Vector2>>();
        List<Vector2> looked = new List<Vector2>();

        // The matrix is indexed [row, column], i.e. [y, x]. Any value >= 1 counts as solid.
        int height = matrix.GetLength(0);
        int width = matrix.GetLength(1);
        // Whether the previous cell in the column was solid. It is reset at the top of each
        // column, where the cell above is outside the grid.
        bool wasSolid = false;
        if (matrix[0, 0] >= 1)
        {
            wasSolid = true;
        }
        // Scans column by column, top to bottom. A trace starts only where a solid cell follows an
        // empty one, and only if that cell is not already on a traced border.
        for (int x = 0; x < width; x++)
        {
            wasSolid = false;
            for (int y = 0; y < height; y++)
            {
                if (matrix[y, x] >= 1)
                {
                    if ((!wasSolid) && (!looked.Contains(new Vector2(x, y))))
                    {
                        // The cell above is the empty backtrack pixel. At y = 0 it is (x, -1),
                        // which is outside the grid and still a valid neighbour offset.
                        List<Vector2> border = TraceBorder(matrix, new Point(x, y), new Point(x, y - 1));
                        if (border != null)
                        {
                            looked.AddRange(border);
                            result.Add(border);
                        }
                    }
                    wasSolid = true;
                }
                else
                {
                    wasSolid = false;
                }
            }
        }
        return result;
    }

    //Testing start
    public static Color[] TestStart(Color[] pixels, int imageWidth, int imageHeight, Color solid)
    {
        //Find pixels
        List<int> border = new List<int>();
        bool wasSolid = false;
        // Marks entry pixels grey in the passed array itself and returns that same array. Pixels
        // are read row-major, index = x + y * width.
        if (pixels[0] == solid)
        {
            wasSolid = true;
        }
        for (int x = 0; x < imageWidth; x++)
        {
            wasSolid = false;
            for (int y = 0; y < imageHeight; y++)
            {
                int index = x + (y * imageWidth);
                if (pixels[index] == solid)
                {
                    if ((!wasSolid) && (!border.Contains(index)))
                    {
                        border.Add(index);
                        pixels[index] = Color.grey;
                    }
                    wasSolid = true;
                }
                else
                {
                    wasSolid = false;
                }
            }
        }
        Debug.Log(border.Count);
        return pixels;
    }

    //Traces border
    static List<Vector2> TraceBorder(float[,] matrix, Point startPixel, Point preStartPixel)
    {
        int height = matrix.GetLength(0);
        int width = matrix.GetLength(1);
        List<Vector2> border = new List<Vector2>();
        border.Add(new Vector2(startPixel.x, startPixel.y));
        Point preStart = preStartPixel;
        Point target = startPixel;
        Point newPixel = NextPixelClockwise(target, preStart);
        int index = 0;
        // Stops on returning to the start pixel, or after a full ring of empty neighbours, which
        // is what an isolated pixel gives.
        while ((newPixel != startPixel) && (index < 9))
        {
            // Neighbours outside the grid count as empty.
            if ((newPixel.y >= 0) && (newPixel.x >= 0) && (newPixel.y < height) && (newPixel.x < width) && (matrix[newPixel.y, newPixel.x] >= 1))				//If the new pixel is border
            {
                border.Add(new Vector2(newPixel.x, newPixel.y));
                //Set pretarget as target and target as newPixel
                preStart = target;
                target = newPixel;

                //Find the nextPixelclockwise
                newPixel = NextPixelClockwise(target, preStart);
                index = 1;
            }
            else
            {
                // An empty neighbour becomes the backtrack, so the search keeps rotating clockwise
                // around the same target.
                preStart = newPixel;
                newPixel = NextPixelClockwise(target, preStart);
                index += 1;
            }

        }
        return border;
    }

    // Returns the next pixel clockwise from one pixel pos to another.
    static Point NextPixelClockwise(Point targetPixel, Point previousPixel)
    {
        // previousPixel must be one of the eight neighbours of targetPixel, or the lookup throws.
        // Example: target (3,4), previous (3,3) gives offset (0,-1), then (-1,-1), so the result
        // is (2,3).
        return clockwiseOffset[previousPixel - targetPixel] + targetPixel;
    }
}
