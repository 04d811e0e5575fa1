/*
 * Pointer callbacks for press, release, drag start, move and end, click and double click. Each
 * takes a Vector2 and returns a bool.
 */
using UnityEngine;

namespace STAR.Input
{
    public interface IDragListener
    {
        bool OnMouseDown(Vector2 v2Position);
        bool OnMouseUp(Vector2 v2Position);
        bool OnStartDrag(Vector2 v2Position);
        bool OnDragMove(Vector2 v2Position);
        bool OnEndDrag(Vector2 v2Position);
        bool OnClick(Vector2 v2Position);
        bool OnDoubleClick(Vector2 v2Position);

    }
}
