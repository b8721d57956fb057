/*
 * Reflection and animation helpers. GetMethods and GetMethodNames walk a MonoBehaviour's type
 * hierarchy from its runtime type up to the class directly below MonoBehaviour. They collect
 * methods or method names and can filter by parameter count. GetTypeNoNameSpace trims the
 * namespace from a type name. The Animation extensions remove every clip or play a clip through a
 * newly added PlayUnscaledAnimation component.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
namespace com.CYNORIX.GameManagerFramework
{
    public static class ExtensionMethods
    {

        /// <summary>
        /// Passing -1 as the parameter count turns off the parameter filter.
        /// </summary>
        public static List<MethodInfo> GetMethods(this MonoBehaviour m, BindingFlags bindingFlags)
        {
            return GetMethods(m, bindingFlags, -1);
        }
        public static List<MethodInfo> GetMethods(this MonoBehaviour m, BindingFlags bindingFlags, int parameters)
        {
            List<MethodInfo> tmpMethods = new List<MethodInfo>();

            string baseType = string.Empty;
            string monoBehaviourType = string.Empty;

            Type type = m.GetType();
            // Scans the runtime type first, then each base type, and stops after the type whose
            // base is MonoBehaviour. For Foo : Bar : MonoBehaviour, it scans Foo and then Bar.
            // Without BindingFlags.DeclaredOnly, Type.GetMethods also returns inherited members,
            // so the same method can be added once per level.
            do
            {
                MethodInfo[] methods = type.GetMethods(bindingFlags);
                foreach (var met in methods)
                {
                    if (parameters != -1)
                    {
                        ParameterInfo[] para = met.GetParameters();
                        if (para.Length == parameters)
                        {
                            tmpMethods.Add(met);
                        }
                    }
                    else
                    {
                        tmpMethods.Add(met);
                    }
                }
                // The loop condition compares full type-name strings rather than Type objects.
                baseType = type.BaseType.ToString();
                monoBehaviourType = typeof(MonoBehaviour).ToString();

                type = type.BaseType;
            } while (baseType != monoBehaviourType);

            return tmpMethods;
        }
        public static List<string> GetMethodNames(this MonoBehaviour m, BindingFlags bindingFlags)
        {
            return GetMethodNames(m, bindingFlags, -1);
        }
        /// <summary>
        /// Same walk and filter as GetMethods, but it stores only names, so overloads and methods
        /// seen at several levels show up as repeated strings.
        /// </summary>
        public static List<string> GetMethodNames(this MonoBehaviour m, BindingFlags bindingFlags, int parameters)
        {
            List<string> tmpMethods = new List<string>();


            string baseType = string.Empty;
            string monoBehaviourType = string.Empty;

            Type type = m.GetType();
            do
            {
                MethodInfo[] methods = type.GetMethods(bindingFlags);
                foreach (var met in methods)
                {
                    if (parameters != -1)
                    {
                        ParameterInfo[] para = met.GetParameters();
                        if (para.Length == parameters)
                        {
                            tmpMethods.Add(met.Name);
                        }
                    }
                    else
                    {
                        tmpMethods.Add(met.Name);
                    }
                }
                baseType = type.BaseType.ToString();
                monoBehaviourType = typeof(MonoBehaviour).ToString();

                type = type.BaseType;
            } while (baseType != monoBehaviourType);

            return tmpMethods;
        }
        /// <summary>
        /// Cuts at the last dot in the full type name. For example, A.B.Foo becomes Foo, and a name
        /// with no dot is returned unchanged.
        /// </summary>
        public static string GetTypeNoNameSpace(this object o)
        {
            string str = o.GetType().ToString();
            int IndexPoint = str.LastIndexOf(".");
            if (IndexPoint != -1)
            {
                str = str.Substring(IndexPoint + 1);
            }

            return str;
        }

        /// <summary>
        /// Copies the states into a list first, because removing clips while enumerating the
        /// Animation itself would change the collection being iterated.
        /// </summary>
        public static void Clear(this Animation anim)
        {
            List<AnimationState> list = new List<AnimationState>();
            foreach (AnimationState i in anim)
            {
                list.Add(i);
            }
            foreach (AnimationState i in list)
            {
                anim.RemoveClip(i.clip);
            }
        }

        /// <summary>
        /// Each call adds another PlayUnscaledAnimation component to the animation's GameObject.
        /// </summary>
        public static void PlayUnscaled(this Animation anim, AnimationClip c)
        {
            PlayUnscaledAnimation pa = anim.gameObject.AddComponent<PlayUnscaledAnimation>();
            pa.Play(c);
        }
    }
}
