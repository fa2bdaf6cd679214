using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.TwoPlayers.Sudoku
{
    public class WinAnimation : MonoBehaviour
    {
        public float delay;
        private bool animated;
        
        /// <summary>
        /// Animates every cell of the grid in an animation
        /// Requires that the grid is 9x9 else it will break the program
        /// </summary>
        /// <param name="sudoku">The sudoku grid to animate</param>
        public void Animate(Cell[,] sudoku)
        {
            // Length counts every element, so a 3x27 grid also passes this check.
            if (sudoku.Length != 81)
            {
                Debug.LogWarning("It's recommended that the passed grid is 9x9");
                return;
            }
            // Only one win animation runs until OnRestart clears the flag.
            if (animated) return;
            animated = true;
            StartCoroutine(Spiral(sudoku));
        }

        /// <summary>
        /// Animates the grid in a spiral where every cell is changed to the values set from the sudoku grid
        /// </summary>
        /// <param name="sudoku">The grid assumed to be 9x9</param>
        /// <returns></returns>
        private IEnumerator Spiral(Cell[,] sudoku)
        {
            // vec offsets each spawned node by half a unit and is rotated after every cell.
            Vector2 vec = Vector2.up;
            float angle = (float) (Math.PI / 2);
            // since the grid is 9x9 we have 81 total cells to animate
            for (int i = 0; i < 81; i++)
            {
                // the circle will rotate 9 times 
                int j = i / 9;
                // this results in its iteration covering 15 cells
                int k = 15 - j;
                // this means that the iteration goes around the sudoku grid in rings where the outer ring has 15
                // cells and the inner ring has 7.

                // A quick example, the outermost ring is obtained when j is 0,1, or 8 which is also when j (i / 9)
                // is <= 8
                if (j <= 8) angle *= -1;
                
                // we're in the second/seventh iteration(s) (where j is 1 or 6) when 8 is smaller or equal to i but
                // still smaller than 24
                if (8 <= i && i < 24) angle *= -1;
                
                // we're in the third/sixth iteration(s) (where j is 2 or 5) when 24 is smaller or equal to i but
                // still smaller than 38
                if (24 <= i && i < 38) angle *= -1;
                
                // we're in the fourth/fifth iteration(s) (where j is 3 or 4) when 38 is smaller or equal to i but
                // still smaller than 50
                if (38 <= i && i < 50) angle *= -1;

                /*
                    this below performs a check to see how far away we are from one of the 4 corners
                    e.g. i - 8 makes sense because right as we start we're in the top right corner of the grid (the
                    7th cell (and 8th)). Then we wanna rotate the vector and we wanna end up in the bottom right corner
                    of the grid so let's see which cell that corresponds to; i is 7, k is 15, so i + k is 22, and 22 % 9
                    is 4, which is the first cell of the bottom row; hence, we rotate a bit more.
                */
                if (i - 8 % 9 == 0 || i + k % 9 == 0 || i - 24 % 9 == 0 || i - 38 % 9 == 0)
                {
                    vec = Rotate(vec, (float) Math.PI / 2).normalized;
                }

                // get x and y and go to the right position, then reset to 0 and right above that
                int x = i % k + j;
                // As an example, i = 20 gives j = 2, k = 13, x = 7 + 2 = 9 and y = 2 - 1 = 1.
                int y = j - i / k;
                
                int index = y * 9 + x;
                bool found = false;
                // we just add a counter here so that if for some odd reason we don't find anything then we can just
                // exit out just in case
                int counter = 0;
                int cx = index, cy = index;
                // we keep looking for a cell to animate until we find one and it also has to not have been animated
                // before
                while (!found)
                {
                    counter++;
                    // -1 for each time we should go around the grid
                    int cyi = Mathf.CeilToInt(counter / 81f) * -1;
                    // get the new index by stepping on from the start index, wrapping around the grid
                    int newIndex = ((index + counter - 1) % 81 + 81) % 81;
                    // if we found someone that isn't animated then it's the one we animate
                    if (!sudoku[newIndex / 9, newIndex % 9].animated)
                    {
                        x = newIndex / 9;
                        y = newIndex % 9;
                        found = true;
                    }
                    // sadly this should never happen BUT if it does then we need to do something
                    if (counter >= 81)
                    {
                        Debug.LogError("I'm so sorry to say this but no available sudoku cell found :(");
                        yield break;
                    }
                }
                
                // play the animation from the right cell or "node"
                Node anim = sudoku[x, y].Animate(true);
                anim.transform.position += (Vector3) vec * 0.5f;
                
                // go towards the direction we want
                vec = Rotate(vec, angle);
                
                // do it after to not mark it as animated, if it's done first then we can change the order of the
                // animations based on how we draw (as otherwise an unanimated cell is filled in)
                sudoku[x, y].PutNumber(sudoku[x, y].value);
                
                // wait before next animation
                yield return new WaitForSeconds(0.1f);
            }

            // when we're done, just put all the numbers we need to, to make sure everything is in the right position
            for (int i = 0; i < 9; i++)
                for (int j = 0; j < 9; j++)
                    sudoku[i, j].PutNumber(sudoku[i, j].value);
            
            // wait for a little more before showing the win panel
            yield return new WaitForSeconds(1f - delay);
            GUIManager.Instance.ShowPanel("WinPanel");
        }

        /// <summary>
        /// Animates the grid like a snake where for each iteration... sadly this will not really be visible since
        /// it goes too fast so we use a recap of all the directions from top to bottom as this will be more visible
        /// </summary>
        /// <param name="sudoku">The sudoku board, assumed to be 9x9 (81 cells)</param>
        /// <returns>A coroutine up until disabling this gameobject</returns>
        private IEnumerator Snake(Cell[,] sudoku)
        {
            // Not started anywhere in this class.
            Vector2 vec = Vector2.up;
            float angle = (float) (Math.PI / 2);
            for (int i = 0; i < 81; i++)
            {
                // return to an old angle, this is done here such that it puts the last cell before going around a
                // corner
                if (i % 9 == 0)
                    angle *= -1;
                // Precedence makes this i + 1 == 0, which never holds in the loop.
                if (i + 1 % 9 == 0)
                    angle *= -1;

                // in the start, nothing has been animated so we need to manually add the first node
                Node animation = sudoku[i % 9, i / 9].Animate();
                animation.transform.position += (Vector3) vec * 0.5f;
                // this is also why we don't animate the last one, it is due to just after this
                if (i < 80)
                {
                    animation.nextNode = Instantiate(animation.gameObject, transform)
                        .GetComponent<Node>();
                    animation.nextNode.transform.position += (Vector3) vec * 0.5f;
                }

                // keep it in check with the bool animated.
                sudoku[i % 9, i / 9].PutNumber(sudoku[i % 9, i / 9].value);

                yield return new WaitForSeconds(0.1f);
            }

            yield return new WaitForSeconds(1f - delay);
            GUIManager.Instance.ShowPanel("WinPanel");
        }

        /// <summary>
        /// Rotates a vector an amount of radians
        /// </summary>
        /// <param name="vec">The vector to rotate</param>
        /// <param name="angle">How much to rotate it with (this is radians, not degrees)</param>
        /// <returns>A rotated version of the inputted vector</returns>
        private Vector2 Rotate(Vector2 vec, float angle)
        {
            // This is the standard 2D rotation matrix, counterclockwise for positive radians, and
            // the result is normalized.
            return new Vector2(
                vec.x * (float) Math.Cos(angle) - vec.y * (float) Math.Sin(angle),
                vec.x * (float) Math.Sin(angle) + vec.y * (float) Math.Cos(angle)).normalized;
        }

        /// <summary>
        /// When restarting, continue the game and also reset the bool that checks for whether we've animated already
        /// </summary>
        public void OnRestart()
        {
            // Restart needs this reset, or Animate returns early in the next game.
            animated = false;
            SudokuController.instance.TryRestart();
        }
    }
}
