/*
 * Schedules many packages by keeping one linked list per package state and moving a package
 * between lists whenever it reports a state change. Update polls every loading package, then
 * starts waiting ones until the number loading reaches the limit, and when nothing is waiting it
 * moves the first None package to Waiting. Packages must be registered through AddPackage, which
 * also subscribes the manager to their state changes.
 */
using System;
using System.Collections.Generic;

namespace STAR.Assets
{
    public class MassivePackageManager : IPackageStateListener
    {
        private List<LinkedList<IPackage>> _state_packages;

        /// <summary>
        /// Most packages allowed in the Loading list at once; with 0 nothing ever starts.
        /// </summary>
        private int _loading_limit;

        public MassivePackageManager(int limit)
        {
            _loading_limit = limit;
            // EPackageState._ELEM_COUNT_ must follow the last real state so that every state value indexes
            // a list.
            _state_packages = new List<LinkedList<IPackage>>((int)EPackageState._ELEM_COUNT_);
            for (int i = 0; i < (int)EPackageState._ELEM_COUNT_; i++)
                _state_packages.Add(new LinkedList<IPackage>());
        }

        /// <summary>
        /// Appends, so packages in one state are served in the order they entered it.
        /// </summary>
        private void _AddToListByState(IPackage package)
        {
            _state_packages[(int)package.state].AddLast(package);
        }

        /// <summary>
        /// Only Loaded packages get Cleanup.
        /// </summary>
        public void Cleanup()
        {
            LinkedList<IPackage> loadedPackages = _state_packages[(int)EPackageState.Loaded];
            foreach (IPackage p in loadedPackages)
            {
                p.Cleanup();
            }
        }

        /// <summary>
        /// Searches every state list in turn.
        /// </summary>
        public bool Contains(IPackage package)
        {
            for (int i = 0; i < (int)EPackageState._ELEM_COUNT_; i++)
            {
                if (_state_packages[i].Contains(package))
                    return true;
            }
            return false;
        }

        public IPackage AddPackage(IPackage package)
        {
            // Registering the same package twice does nothing.
            if (!Contains(package))
            {
                _AddToListByState(package);
                package.AddStateListener(this);
            }
            return package;
        }

        public bool Update()
        {
            LinkedList<IPackage> loadingPackages = _state_packages[(int)EPackageState.Loading];
            {
                LinkedListNode<IPackage> node = loadingPackages.First;
                while (node != null)
                {
                    // Next is saved first because Update can change the package's state, and the
                    // state listener then removes this node from the list during the walk.
                    LinkedListNode<IPackage> nextNode = node.Next;
                    node.Value.Update();
                    node = nextNode;
                }
            }
            // Example: with limit 2 and one package loading, one waiting package can start this
            // tick.
            if (loadingPackages.Count < _loading_limit)
            {
                LinkedList<IPackage> waitingPackages = _state_packages[(int)EPackageState.Waiting];
                {
                    LinkedListNode<IPackage> node = waitingPackages.First;
                    // The count is checked again at each step because each Load that starts moves
                    // a package into the Loading list through the state listener.
                    while (node != null && loadingPackages.Count < _loading_limit)
                    {
                        LinkedListNode<IPackage> nextNode = node.Next;
                        node.Value.Load();
                        node = nextNode;
                    }
                }

                if (waitingPackages.Count == 0)
                {
                    LinkedList<IPackage> nonPackages = _state_packages[(int)EPackageState.None];
                    LinkedListNode<IPackage> node = nonPackages.First;
                    if (node != null)
                    {
                        // Only one None package moves to Waiting per tick, and it starts loading
                        // on a later Update.
                        node.Value.WaitForLoad();
                    }
                }
            }

            return true;
        }

        #region IPackageStateListener implementation
        public void OnPackageStateChanged(IPackage package, EPackageState prevState)
        {
            // prevState must be the list the package was filed under; removing before appending
            // keeps each package in exactly one list.
            _state_packages[(int)prevState].Remove(package);
            _AddToListByState(package);
        }
        #endregion
    }
}
