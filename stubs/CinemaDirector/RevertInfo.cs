// Stand-in for Cinema Director's RevertInfo (CinemaDirector): a value of a member saved so it can be put back later.
using System.Reflection;
using UnityEngine;

namespace CinemaDirector
{
    public class RevertInfo
    {
        private readonly MonoBehaviour owner;
        private readonly object instance;
        private readonly string memberName;
        private readonly object value;

        public RevertInfo(MonoBehaviour mb, object obj, string memberName, object value)
        {
            owner = mb;
            instance = obj;
            this.memberName = memberName;
            this.value = value;
        }

        public MonoBehaviour MonoBehaviour
        {
            get { return owner; }
        }

        // Writes the saved value back to the property or field of that name.
        public void Revert()
        {
            if (instance == null)
            {
                return;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            PropertyInfo property = instance.GetType().GetProperty(memberName, flags);
            if (property != null && property.CanWrite)
            {
                property.SetValue(instance, value, null);
                return;
            }
            FieldInfo field = instance.GetType().GetField(memberName, flags);
            if (field != null)
            {
                field.SetValue(instance, value);
            }
        }
    }
}
