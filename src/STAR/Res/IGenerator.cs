/*
 * Builds model GameObjects: bare, full, from ids, or onto an existing root. It also reports
 * ModelHeight.
 */
using System;
using UnityEngine;

namespace STAR.Res
{
    public interface IGenerator
    {
		Single ModelHeight { get; }
        GameObject GenerateNone();
        GameObject GenerateFull();
        GameObject Generate(GameObject oldRoot, uint[] ids);
        GameObject GenerateNew(uint[] ids);
    }
}
