/*
 * Keeps two separate tallies per name. Grab, Drop and Count track a plain counter, while Add, the
 * indexer and Update track timed entries. Update must run every frame for those lifetimes to run
 * down.
 */
using System.Collections.Generic;
using UnityEngine;

public class NamedItemLimiter
{
    private Dictionary<string, List<float>> _inst = new Dictionary<string, List<float>>();

    private Dictionary<string, int> _selfdest = new Dictionary<string, int>();

    public void Grab(string name)
    {
        _selfdest[name] = (_selfdest.ContainsKey(name) ? _selfdest[name] + 1 : 1);
    }

    public int Count(string name)
    {
        if (!_selfdest.ContainsKey(name))
        {
            return 0;
        }
        return _selfdest[name];
    }

    public void Drop(string name)
    {
        if (name != null && _selfdest.ContainsKey(name))
        {
            _selfdest[name]--;
        }
    }

    public void Add(string name, float life)
    {
        List<float> value;
        if (_inst.ContainsKey(name))
        {
            value = _inst[name];
        }
        else
        {
            value = new List<float>();
            _inst[name] = value;
        }
        value.Add(life);
    }

    public int this[string name]
    {
        get
        {
            if (!_inst.ContainsKey(name))
            {
                return 0;
            }
            return _inst[name].Count;
        }
    }

    public void Update()
    {
        // Changing list elements inside this foreach is allowed because the dictionary itself is
        // not modified.
        foreach (var item in _inst)
        {
            List<float> value = item.Value;
            int i = 0;
            while (i < value.Count)
            {
                // When an entry reaches zero it is removed without advancing i, so the next entry
                // is not skipped. At 20 fps, a life of 0.12 goes to 0.07, then 0.02, and is
                // removed on the third frame.
                value[i] -= Time.deltaTime;
                if (value[i] <= 0f)
                {
                    value.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }
    }
}
