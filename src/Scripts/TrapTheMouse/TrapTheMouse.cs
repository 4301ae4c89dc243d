/*
 * Plays one level of a hex-grid chase. Each cell is an ObjectSequence whose child index 0 marks it
 * blocked and any other index open. Start gives each open cell a random look and hooks its clicks;
 * clicking an open cell blocks it and makes the mouse take one step. Each step first checks
 * whether the mouse stands on the border (escape) or can no longer reach the border through open
 * cells (trapped), and otherwise moves to a neighbour chosen by its current direction. The outcome
 * is raised through TrapTheMouseLevelDone, and canClick lets only one click through per step.
 */
using UnityEngine;
using System.Collections;
using EduUtils.Visual;
using EduUtils.GameUtil;
using EduUtils.Events;

using DG.Tweening;
using System.Collections.Generic;

public class TrapTheMouse : MonoBehaviour
{
  public ParticleSystemCleaner goodEffectPrefab;
  public ParticleSystemCleaner poofEffectPrefab;
  /// <summary>
  /// Indexed grid[x][y], where x picks a column and y a cell in it; bounds checks use grid[0]'s
  /// length for every column.
  /// </summary>
  public MultiDimensionalSpriteArray[] grid;
  public Transform mouse;
  public Animator mouseAnimator;
  /// <summary>
  /// True only while the mouse is idle. A click clears it and the end of the move tween sets it
  /// again, so it stays false after an escape or a trap.
  /// </summary>
  public bool canClick;

  private Randomizer rndHex;
  private int mouseX;
  private int mouseY;
  /// <summary>
  /// 0 to 3, matching the left, up, right and down cases in MouseMove; it persists, so the mouse
  /// keeps heading the same way across steps.
  /// </summary>
  private int mouseDirection;

  public float timeCalcSpeed = .1f;
  public float mouseMoveSpeed = .5f;

  /// <summary>
  /// Raised with 1 when the mouse is trapped and with 0 after it escapes.
  /// </summary>
  public event UnityEngine.Events.UnityAction<int> TrapTheMouseLevelDone;
  /// <summary>
  /// Raised with 0 on escape, 1 on trap and 2 on a click.
  /// </summary>
  public event UnityEngine.Events.UnityAction<int> DoSound;

  void Start()

  {
    // Draws child indices starting at 1, so a randomised cell never becomes blocked; the range
    // comes from the first cell's child count.
    rndHex = new Randomizer(1, grid[0].elements[0].children.Length - 1, false);

    for (int i = 0; i < grid.Length; i++)
    {
      for (int j = 0; j < grid[i].elements.Length; j++)
      {
        if (grid[i].elements[j].CurrentChildIndex != 0)
        {
          // Refilling the pool lets the grid hold more open cells than there are looks.
          if (!rndHex.randomRule.hasNumbersLeft())
          {
            rndHex.randomRule.Reset();
          }
          grid[i].elements[j].setCurrentChildIndex(rndHex.getRandom(false));
          // Only cells open at start get a click handler, so cells blocked in the prefab can never
          // be clicked.
          grid[i].elements[j].gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += new EduUtils.Events.GenericMouseEvent<ObjectSequence>.MouseDelegate(CellClicked);
        }
      }
    }

    // The starting cell comes from the parent's name, split on '_' with parts 1 and 2 as x and y;
    // for example "a_3_4" gives (3, 4).
    string[] cellCoord = this.mouse.parent.name.Split('_');
    mouseX = int.Parse(cellCoord[1]);
    mouseY = int.Parse(cellCoord[2]);

    mouseDirection = Random.Range(0, 4);
    putQ();
  }

  void CellClicked(ObjectSequence target, MouseEventType type)
  {
    if (type == MouseEventType.MOUSE_DOWN)
    {
      if (canClick)
      {
        // Clicking the mouse's own cell is ignored and leaves canClick true.
        if (mouse.parent.gameObject == target.gameObject) return;

        if (DoSound != null) DoSound(2);
        canClick = false;
        // Removing a new delegate for the same method unsubscribes the original, so a blocked cell
        // can't be clicked again.
        target.gameObject.GetComponent<SequenceMouseEvent>().MouseEvent -= new EduUtils.Events.GenericMouseEvent<ObjectSequence>.MouseDelegate(CellClicked);
        Instantiate(poofEffectPrefab, target.transform.position, Quaternion.identity);
        // Index 0 makes the cell count as blocked in every path check and move.
        target.setCurrentChildIndex(0);
        MouseMove();
      }
    }
  }

  /// <summary>
  /// The cells beside (x, y) in the neighbouring columns are rows y-1 and y for even x, and rows y
  /// and y+1 for odd x. The method returns false as soon as any of those, or the cell above or
  /// below in the same column, is open.
  /// </summary>
  bool IsMouseTrapped()
  {
    int one;
    int two;
    if (mouseX % 2 == 0)
    {
      one = mouseY - 1;
      two = mouseY;
    }
    else
    {
      one = mouseY;
      two = mouseY + 1;
    }

    if (mouseX - 1 >= 0)
    {
      if (one >= 0 && grid[mouseX - 1][one].CurrentChildIndex != 0) return false;
      if (two >= 0 && grid[mouseX - 1][two].CurrentChildIndex != 0) return false;
    }

    if (mouseX + 1 < grid.Length)
    {
      if (one < grid[0].elements.Length && grid[mouseX + 1][one].CurrentChildIndex != 0) return false;
      if (two < grid[0].elements.Length && grid[mouseX + 1][two].CurrentChildIndex != 0) return false;
    }


    if (mouseY - 1 >= 0 && grid[mouseX][mouseY - 1].CurrentChildIndex != 0) return false;
    if (mouseY + 1 < grid[0].elements.Length && grid[mouseX][mouseY + 1].CurrentChildIndex != 0) return false;

    return true;
  }

  /// <summary>
  /// Flood-fills from the mouse's cell over open neighbours and counts the border cells reached.
  /// The mouse counts as trapped when none is reachable, even if it is walled into a pocket with
  /// room to move.
  /// </summary>
  bool IsMouseTrapped2()
  {
    bool retVal = true;

    List<ObjectSequence> usedCells = new List<ObjectSequence>();

    int exitCount = 0;
    CheckMouseTrapped(grid[mouseX][mouseY], usedCells, ref exitCount);

    retVal = (exitCount == 0);

    return retVal;
  }

  /// <summary>
  /// A recursive depth-first walk over each cell's CellController neighbours, where usedCells keeps
  /// cells from being visited twice. The start cell is added without checking that it is open, and
  /// exitCount counts reachable border cells, not paths.
  /// </summary>
  void CheckMouseTrapped(ObjectSequence currentCell, List<ObjectSequence> usedCells, ref int exitCount)
  {
    GridPoint position = currentCell.gameObject.GetComponent<CellController>().position;
    if (position.x == 0 || position.x == (grid.Length - 1) || position.y == 0 || position.y == (grid[0].elements.Length - 1))
    {
      exitCount++;
    }
    usedCells.Add(currentCell);

    List<ObjectSequence> neighbours = currentCell.gameObject.GetComponent<CellController>().neighbours;

    foreach (var c in neighbours)
    {
      if (!usedCells.Contains(c) && c.CurrentChildIndex != 0)
      {
        CheckMouseTrapped(c, usedCells, ref exitCount);
      }
    }
  }

  /// <summary>
  /// Checks in order: x 0 gives 0, the last x gives 2, y 0 gives 3, the last y gives 1, otherwise
  /// -1. A corner takes the first match, so (0, 0) gives 0.
  /// </summary>
  int CanMouseEscape()
  {
    if (mouseX == 0)
    {
      return 0;
    }
    if (mouseX == grid.Length - 1)
    {
      return 2;
    }
    if (mouseY == 0)
    {
      return 3;
    }
    if (mouseY == grid[0].elements.Length - 1)
    {
      return 1;
    }
    return -1;
  }

  void MouseMove()
  {
    // Escape is checked before trapping, so a mouse on the border escapes even if every neighbour
    // is blocked.
    int escape = CanMouseEscape();
    if (escape != -1)
    {
      StartCoroutine(MouseEscaped(escape));
      return;
    }

    if (IsMouseTrapped2())
    {
      MouseTrapped();
      return;
    }

    // The mouse is off the border here, so x ± 1 and y ± 1 all lie inside the grid.
    switch (mouseDirection)
    {
      case 0://left

        int leftOneY;
        // At (3, 4), an odd column, this tries (2, 4) and then (2, 5); at (2, 4) it tries (1, 4)
        // and then (1, 3).
        if (mouseX % 2 == 0)
        {
          leftOneY = mouseY - 1;
        }
        else
        {
          leftOneY = mouseY + 1;
        }

        if (grid[mouseX - 1][mouseY].CurrentChildIndex != 0)
        {
          MoveMouse(mouseX - 1, mouseY);
        }
        else if (grid[mouseX - 1][leftOneY].CurrentChildIndex != 0)
        {
          MoveMouse(mouseX - 1, leftOneY);
        }
        else
        {
          // With both cells blocked, a direction other than this one is drawn and MouseMove runs
          // again; an earlier failed direction may be drawn again.
          do
          {
            mouseDirection = Random.Range(0, 4);
          } while (mouseDirection == 0);
          MouseMove();
          return;
        }
        break;

      case 1://up

        int upOneY;
        // At (2, 4) the side cells tried are (1, 4) and (3, 4); at (3, 4) they are (2, 5) and (4,
        // 5).
        if (mouseX % 2 == 0)
        {
          upOneY = mouseY;
        }
        else
        {
          upOneY = mouseY + 1;
        }

        if (grid[mouseX][mouseY + 1].CurrentChildIndex != 0)
        {
          MoveMouse(mouseX, mouseY + 1);
        }
        else
        {
          // A coin flip decides which side column is tried first when the cell straight up is
          // blocked.
          int randomLeftRight = Random.Range(0, 2);
          if (randomLeftRight == 0)
          {
            if (grid[mouseX - 1][upOneY].CurrentChildIndex != 0)
            {
              MoveMouse(mouseX - 1, upOneY);
            }
            else if (grid[mouseX + 1][upOneY].CurrentChildIndex != 0)
            {
              MoveMouse(mouseX + 1, upOneY);
            }
            else
            {
              do
              {
                mouseDirection = Random.Range(0, 4);
              } while (mouseDirection == 1);
              MouseMove();
              return;
            }
          }
          else
          {
            if (grid[mouseX + 1][upOneY].CurrentChildIndex != 0)
            {
              MoveMouse(mouseX + 1, upOneY);
            }
            else if (grid[mouseX - 1][upOneY].CurrentChildIndex != 0)
            {
              MoveMouse(mouseX - 1, upOneY);
            }
            else
            {
              do
              {
                mouseDirection = Random.Range(0, 4);
              } while (mouseDirection == 1);
              MouseMove();
              return;
            }
          }
        }
        break;

      case 2://right

        int rightOneY;
        // Mirrors the left case on column x + 1, with the same parity rule for the second cell.
        if (mouseX % 2 == 0)
        {
          rightOneY = mouseY - 1;
        }
        else
        {
          rightOneY = mouseY + 1;
        }

        if (grid[mouseX + 1][mouseY].CurrentChildIndex != 0)
        {
          MoveMouse(mouseX + 1, mouseY);
        }
        else if (grid[mouseX + 1][rightOneY].CurrentChildIndex != 0)
        {
          MoveMouse(mouseX + 1, rightOneY);
        }
        else
        {
          do
          {
            mouseDirection = Random.Range(0, 4);
          } while (mouseDirection == 2);
          MouseMove();
          return;
        }
        break;

      case 3://down

        // At (2, 4) the side cells tried are (1, 3) and (3, 3); at (3, 4) they are (2, 4) and (4,
        // 4).
        int downOneY;
        if (mouseX % 2 == 0)
        {
          downOneY = mouseY - 1;
        }
        else
        {
          downOneY = mouseY;
        }

        if (grid[mouseX][mouseY - 1].CurrentChildIndex != 0)
        {
          MoveMouse(mouseX, mouseY - 1);
        }
        else
        {
          int randomLeftRight = Random.Range(0, 2);
          if (randomLeftRight == 0)
          {
            if (grid[mouseX - 1][downOneY].CurrentChildIndex != 0)
            {
              MoveMouse(mouseX - 1, downOneY);
            }
            else if (grid[mouseX + 1][downOneY].CurrentChildIndex != 0)
            {
              MoveMouse(mouseX + 1, downOneY);
            }
            else
            {
              do
              {
                mouseDirection = Random.Range(0, 4);
              } while (mouseDirection == 3);
              MouseMove();
              return;
            }
          }
          else
          {
            if (grid[mouseX + 1][downOneY].CurrentChildIndex != 0)
            {
              MoveMouse(mouseX + 1, downOneY);
            }
            else if (grid[mouseX - 1][downOneY].CurrentChildIndex != 0)
            {
              MoveMouse(mouseX - 1, downOneY);
            }
            else
            {
              do
              {
                mouseDirection = Random.Range(0, 4);
              } while (mouseDirection == 3);
              MouseMove();
              return;
            }
          }
        }
        break;
    }
  }

  void MoveMouse(int newX, int newY)
  {
    mouseX = newX;
    mouseY = newY;

    // Setting parent keeps the world position, so the tween to local zero slides the mouse from
    // the old cell to the new cell's centre.
    mouse.parent = grid[newX][newY].transform;
    mouse.transform.LookAt2D(grid[newX][newY].transform);
    // RotateMouse then sets the rotation outright, replacing whatever LookAt2D set.
    RotateMouse(grid[newX][newY].transform.position);
    mouse.transform.DOLocalMove(Vector3.zero, mouseMoveSpeed).SetEase(Ease.Linear).OnComplete(() =>
    {
      // Input reopens only after the slide finishes.
      canClick = true;
    });
  }

  void RotateMouse(Vector3 targetPosition)
  {
    Vector3 vectorToTarget = targetPosition - mouse.transform.position;
    // Subtracting 90 degrees makes the sprite's local up face the target; a target straight to the
    // right gives atan2 0 and a rotation of -90.
    float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg - 90;
    Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
    mouse.transform.rotation = q;
  }

  IEnumerator MouseEscaped(int dir)
  {
    mouse.transform.rotation = Quaternion.identity;
    mouseAnimator.enabled = true;

    if (DoSound != null) DoSound(0);
    mouseAnimator.Play("happy", 0);

    // The happy animation plays for two seconds before the mouse runs off.
    yield return new WaitForSeconds(2);

    mouseAnimator.Play("move", 0);

    mouse.parent = null;
    Vector3 endPos;
    // dir 0 runs 3 units up in world y, 1 right, 2 down and 3 left; any other value runs up.
    switch (dir)
    {
      case 0:
        endPos = new Vector3(mouse.transform.position.x, mouse.transform.position.y + 3, 0);
        break;
      case 1:
        endPos = new Vector3(mouse.transform.position.x + 3, mouse.transform.position.y, 0);
        break;

      case 2:
        endPos = new Vector3(mouse.transform.position.x, mouse.transform.position.y - 3, 0);
        break;
      case 3:
        endPos = new Vector3(mouse.transform.position.x - 3, mouse.transform.position.y, 0);
        break;
      default:
        endPos = new Vector3(mouse.transform.position.x, mouse.transform.position.y + 3, 0);
        break;
    }

    RotateMouse(endPos);
    // Outcome 0 is raised only after the run-off tween completes.
    mouse.transform.DOMove(endPos, mouseMoveSpeed).SetEase(Ease.Linear).OnComplete(EndGameBad);
  }

  void MouseTrapped()
  {
    mouse.transform.rotation = Quaternion.identity;
    mouseAnimator.enabled = true;
    mouseAnimator.Play("trapped", 0);

    Debug.Log("MOUSE TRAPPED");
    if (DoSound != null) DoSound(1);
    // Outcome 1 waits until the particle effect reports done.
    Instantiate(goodEffectPrefab, mouse.transform.position, Quaternion.identity).ParticleSystemDone += EndGameGood;
  }

  void EndGameGood(ParticleSystemEvent target)
  {
    if (TrapTheMouseLevelDone != null) TrapTheMouseLevelDone(1);
  }

  void EndGameBad()
  {
    if (TrapTheMouseLevelDone != null) TrapTheMouseLevelDone(0);
  }

  /// <summary>
  /// Opens input once Start has finished setting up the level.
  /// </summary>
  private void putQ()
  {
    canClick = true;
  }


}
