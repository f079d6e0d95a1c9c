/*
 * Defining A makes the compiler keep calls to SayA, while calls to methods conditioned on the
 * undefined B or C would be removed. TestStart prints "A" and then waits for console input.
 */
#define A

using System;
using System.Diagnostics;

namespace Sunny.Lib.CustomeAttribute
{
    public class ConditionalAttributeTest
    {
        [Conditional("A")]
        private static void SayA()
        {
            Console.WriteLine("A");
        }

        [Conditional("B")]
        private static void SayB()
        {
            Console.WriteLine("B");
        }

        [Conditional("C")]
        private static void SayC()
        {
            Console.WriteLine("C");
        }

        public static void TestStart()
        {
            SayA();
            Console.Read();
        }
    }
}
