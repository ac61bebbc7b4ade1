/*
 * Fill or visit arrays in place and return the same array so calls can be chained. InitializeValue
 * calls the factory once per slot, so a factory that builds a new object gives every slot its own
 * instance, while InitializeDefault runs the parameterless constructor for each slot. The
 * two-dimensional versions walk rows and then columns using GetLength.
 */
using System;
using UnityEngine;

namespace Alvario.Extensions
{
    public static class ArrayExtensions
    {
        public static T[] InitializeValue<T>(this T[] array, Func<T> assignment)
        {
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = assignment();
            }

            return array;
        }

        public static T[] InitializeDefault<T>(this T[] array) where T : new()
        {
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = new T();
            }

            return array;
        }

        public static T[,] InitializeValue<T>(this T[,] array, Func<T> assignment)
        {
            for (int i = 0; i < array.GetLength(0); i++)
            {
                for (int j = 0; j < array.GetLength(1); j++)
                {
                    array[i, j] = assignment();
                }
            }

            return array;
        }

        public static T[,] InitializeDefault<T>(this T[,] array) where T : new()
        {
            for (int i = 0; i < array.GetLength(0); i++)
            {
                for (int j = 0; j < array.GetLength(1); j++)
                {
                    array[i, j] = new T();
                }
            }

            return array;
        }

        /// <summary>
        /// The action receives each element by value, so for value-type arrays changes made to it
        /// are not written back.
        /// </summary>
        public static T[] ForEach<T>(this T[] array, Action<T> action)
        {
            for (int i = 0; i < array.Length; i++)
            {
                action(array[i]);
            }

            return array;
        }
        
        /// <summary>
        /// The element's index is passed as the second argument.
        /// </summary>
        public static T[] ForEach<T>(this T[] array, Action<T, int> action)
        {
            for (int i = 0; i < array.Length; i++)
            {
                action(array[i], i);
            }

            return array;
        }
    }
}
