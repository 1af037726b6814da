/*
 * Smoothing helpers for a 2D float grid indexed [row, column], that is [y, x]. Each call computes
 * one filtered cell, so a full pass means calling it for every cell and storing the results in a
 * separate array.
 */
using UnityEngine;
using System.Linq;
using System;

public static class Filters
{
    /// <summary>
    /// Lip filtering, you cannot call this from Update, you need to send queue of temperatures and for every itteration.
    /// you need to store result to another tempArray ( _matrix = Filters.NinePointLowPassFilter(...) )
    /// Use size two arrays.
    /// </summary>
    /// <returns>The point low pass filter.</returns>
    public static float NinePointLowPassFilter(float[,] matrix, int x, int y)
    {

        var xSize = matrix.GetLength(1);
        var ySize = matrix.GetLength(0);
        // Coordinates outside the grid are clamped to the nearest edge cell instead of being
        // rejected.
        x = Mathf.Clamp(x, 0, xSize - 1);
        y = Mathf.Clamp(y, 0, ySize - 1);

        float left = 0;   //x 0
        float right = 0;  //x 1
        float up = 0;      //y 0
        float down = 0;    //y 1

        float upLeft = 0;
        float upRight = 0;
        float downLeft = 0;
        float downRight = 0;

        float weight = 1.0f / 9.0f;

        // Neighbours beyond an edge add zero while the weight stays 1/9, so border results come
        // out smaller than their neighbourhood mean.
        if (x == 0)  //x 0
        {
            left = 0;
            upLeft = 0;
            downLeft = 0;
        }
        else
        {
            left = matrix[y, x - 1] * weight;
        }
        if (x == (xSize - 1))  //x 1
        {
            right = 0;
            upRight = 0;
            downRight = 0;
        }
        else
        {
            right = matrix[y, x + 1] * weight;
        }
        if (y == 0)  //y 0
        {
            up = 0;
            downLeft = 0;
            downRight = 0;
        }
        else
        {
            up = matrix[y - 1, x] * weight;
        }
        if (y == ySize - 1)  //y 1
        {
            down = 0;
            upLeft = 0;
            upRight = 0;
        }
        else
        {
            down = matrix[y + 1, x] * weight;
        }

        //if it is not near corners
        if (x > 0 && x < xSize - 1 && y > 0 && y < ySize - 1)
        {
            // Diagonal terms are read only for interior cells; on any edge all four stay zero.
            // Example with an all-ones grid: an interior cell gives 9 × 1/9 = 1. Corner (0,0) gets
            // only itself, right and down, which gives 3/9.
            upLeft = matrix[y + 1, x - 1] * weight;
            upRight = matrix[y + 1, x + 1] * weight;
            downLeft = matrix[y - 1, x - 1] * weight;
            downRight = matrix[y - 1, x + 1] * weight;
        }

        return upLeft + down + upRight + left + (matrix[y, x] * weight) + right + downLeft + up + downRight;
    }

    public static float MedianFilter(float[,] matrix, int xPos, int yPos, int reach)
    {
        int row = matrix.GetLength(0); //small rows
        int cols = matrix.GetLength(1);
        // The window holds (2·reach + 1) squared samples; reach 1 gives a 3×3 block of nine.
        int size = reach * 2 + 1;
        float[] array = new float[size * size];
        int array_pos = 0;
        for (int i = -reach; i <= reach; i++)
        {
            for (int j = -reach; j <= reach; j++)
            {
                int tempXPos = xPos + j;
                int tempYPos = yPos + i;
                if (tempXPos >= 0 && tempXPos < cols && tempYPos >= 0 && tempYPos < row)
                {
                    if (array_pos < array.Length)
                    {    
                        array[array_pos] = matrix[tempYPos, tempXPos];
                    }
                }
                else
                {
                    if (array_pos < array.Length)
                    {
                        // Window positions outside the grid contribute the value 1. At corner
                        // (0,0) with reach 1, five of the nine samples are 1.
                        array[array_pos] = 1;
                    }
                }
                array_pos++;
            }
        }
        Array.Sort(array);
        // After sorting, index (n − 1)/2 is the middle value; for nine samples that is index 4.
        return (array[(array.Length - 1) / 2]);    
    }
}
