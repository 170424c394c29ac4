using System;
using System.Linq;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// Static helper class for perform the interpolations needed to generate performance lookup maps.
    /// </summary>
    public class DataInterpolation
    {
        /// <summary>
        /// Fills a resolution by resolution grid over the unit square from values known at xSteps
        /// by ySteps; steps are expected in 0..1 and ascending. Cells whose corner values hold
        /// decimal.MaxValue are marked double.MaxValue as unusable.
        /// </summary>
        public static double[,] InterpolatePlaneData(decimal[,] values, int resolution, decimal[] xSteps, decimal[] ySteps)
        {
            var data = new double[resolution, resolution];
            // Grid indices run 0..resolution-1, so the last index is the step count; a resolution
            // of 1 makes increment divide by zero.
            resolution--;
            var increment = 1.0M / resolution;
            int i, ii, iii, iv;
            decimal x0, x1, f0, f1, f2, f3;
            //First interpolate all data within the plane defined by the set of 4 points.
            for (i = 0; i < xSteps.Length - 1; i++)
            {
                ii = i;//we know these from earlier
                iii = i + 1;//we know these from earlier
                x0 = xSteps[ii];
                x1 = xSteps[iii];

                for (int j = 0; j < ySteps.Length - 1; j++)
                {
                    iv = j;//we know these from earlier
                    var iv1 = j + 1;//we know these from earlier
                    var y0 = ySteps[iv];
                    var y1 = ySteps[iv1];
                    f0 = values[ii, iv];
                    f1 = values[ii, iv1];
                    f2 = values[iii, iv];
                    f3 = values[iii, iv1];

                    //set limits
                    int xStart = (int)Math.Floor(x0 * resolution);
                    // Cell ranges are end exclusive, so the last row and column are never reached
                    // here and are filled by the edge passes below.
                    int xEnd = (int)Math.Ceiling(x1 * resolution);
                    if (xEnd > resolution)
                    {
                        xEnd = resolution;
                    }

                    int yStart = (int)Math.Floor(y0 * resolution);
                    int yEnd = (int)Math.Ceiling(y1 * resolution);
                    if (yEnd > resolution)
                    {
                        yEnd = resolution;
                    }


                    if (f0 == decimal.MaxValue || f1 == decimal.MaxValue || f2 == decimal.MaxValue || f3 == decimal.MaxValue)
                    {
                        for (int x = xStart; x < xEnd; x++)
                        {
                            for (int y = yStart; y < yEnd; y++)
                            {
                                data[x, y] = double.MaxValue;
                            }

                        }
                        continue;
                    }

                    //interpolate plane within limits
                    for (int x = xStart; x < xEnd; x++)
                    {
                        // Bilinear weight: a grid point a quarter of the way from x0 to x1 gives
                        // xFraction 0.25. Equal neighbouring steps would divide by zero.
                        decimal xFraction = (x * increment - x0) / (x1 - x0);
                        decimal oneMinusxFraction = 1.0M - xFraction;
                        for (int y = yStart; y < yEnd; y++)
                        {
                            decimal yFraction = (y * increment - y0) / (y1 - y0);
                            decimal oneMinusyFraction = 1.0M - yFraction;
                            data[x, y] =
                                (double)(oneMinusxFraction * oneMinusyFraction * f0 +
                                oneMinusxFraction * yFraction * f1 +
                                xFraction * oneMinusyFraction * f2 +
                                xFraction * yFraction * f3);
                        }
                    }
                } //end of y dimension loop
            }//end of x dimension loop

            //Then interpolate data for points that were not defined inside the set of 4 system states.
            //At this point we loop through the edges of the plane defined by the users points.
            //We interpolate data along only one dimension (either x or y) to populate this area of the table.
            int lastXEssIndex = xSteps.Length - 1;
            // Fills the top x row from the last x step alone, interpolating only in y.
            for (int j = 0; j < ySteps.Length - 1; j++)
            {
                int j0 = j;//we know these
                int j1 = j + 1;//we know these
                var y0 = ySteps[j0];
                var y1 = ySteps[j1];
                f0 = values[lastXEssIndex, j0];
                f1 = values[lastXEssIndex, j1];
                int x = resolution; //last ESS index

                //set limits
                int yStart = (int)Math.Floor(y0 * resolution);
                int yEnd = (int)Math.Ceiling(y1 * resolution);
                if (yEnd > resolution)
                {
                    yEnd = resolution;
                }

                if (f0 == decimal.MaxValue || f1 == decimal.MaxValue)
                {
                    for (int y = yStart; y < yEnd; y++)
                    {
                        data[x, y] = double.MaxValue;
                    }
                    continue;
                }

                //interpolate other side of this bounding plane
                for (int y = yStart; y < yEnd; y++)
                {
                    decimal yFraction = (y * increment - y0) / (y1 - y0);
                    decimal oneMinusyFraction = 1.0M - yFraction;
                    data[x, y] = (double)(oneMinusyFraction * f0 + yFraction * f1);
                }
            }

            // Fills the top y column from the last y step alone, interpolating only in x.
            int lastYIndex = ySteps.Length - 1;
            for (i = 0; i < xSteps.Length - 1; i++)
            {
                int i0 = i;//we know these
                int i1 = i + 1;//we know these
                x0 = xSteps[i0];
                x1 = xSteps[i1];
                f0 = values[i0, lastYIndex];
                f1 = values[i1, lastYIndex];

                //set limits
                int xStart = (int)Math.Floor(x0 * resolution);
                int xEnd = (int)Math.Ceiling(x1 * resolution);
                if (xEnd > resolution)
                {
                    xEnd = resolution;
                }
                int y = resolution;  //last ESS index

                if (f0 == decimal.MaxValue || f1 == decimal.MaxValue)
                {
                    for (int x = xStart; x < xEnd; x++)
                    {
                        data[x, y] = double.MaxValue;
                    }
                    continue;
                }

                //interpolating other side of this bounding plane
                for (int x = xStart; x < xEnd; x++)
                {
                    decimal xFraction = (x * increment - x0) / (x1 - x0);
                    decimal oneMinusxFraction = 1.0M - xFraction;
                    data[x, y] = (double)(oneMinusxFraction * f0 + xFraction * f1);
                }
            }

            // do last corner
            int lastXWindIndex = resolution;
            int lastYESSIndex = resolution;
            // The far corner is not covered by either edge pass, so it takes the last known value
            // directly.
            decimal f = values[lastXEssIndex, lastYIndex];

            if (f == decimal.MaxValue)
            {
                data[lastXWindIndex, lastYESSIndex] = double.MaxValue;
                return data;
            }
            data[lastXWindIndex, lastYESSIndex] = (double)f;

            return data;
        }
    }
}
