/*
 * Base for entities whose properties live in one Hashtable keyed by property name, read through
 * GetValue and written through SetValue.
 */
using System;
using System.Collections.Generic;

namespace AudioPlayer.Entity
{
    public abstract class BaseEntity
    {
        System.Collections.Hashtable _hashTable;

        public BaseEntity()
        {
            _hashTable = new System.Collections.Hashtable();
        }

        protected virtual TValue GetValue<TValue>(string name)
        {
            // A stored value of another type throws InvalidCastException here; a missing name
            // yields default, such as 0 or null.
            if (_hashTable.Contains(name))
                return (TValue)_hashTable[name];
            return default(TValue);
        }

        protected virtual void SetValue<TValue>(string name, TValue value)
        {
            // Removing first lets a write overwrite the old value, since Hashtable.Add throws on
            // an existing key.
            if (_hashTable.Contains(name))
                _hashTable.Remove(name);

            _hashTable.Add(name, value);
        }

        protected virtual int Count
        {
            get { return _hashTable.Count; }
        }

        protected virtual bool HasValue(string name)
        {
            if (_hashTable.ContainsKey(name))
                return true;

            return false;
        }
    }
}
