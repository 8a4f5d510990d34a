/*
 * At startup, passes the condition text over the public time and kill fields to
 * SimpleLambdaParser's Compile as a Func from this component to bool. It then invokes that Func on
 * this instance and logs the result prefixed with "b:".
 */
using System;
using UnityEngine;

public class TestExpressionManager : MonoBehaviour
{

        public int time = 200;
        public int kill = 200;

        public TestExpressionManager()
        {
            
        }

        public bool fuck { get; set; }
 
	// Use this for initialization
		void Start ()
		{
		    fuck = false;

            var input = "time == 200 || kill == 100";
            var condition = SimpleLambdaParser.ExpressionParser.Compile<Func<TestExpressionManager, bool>>(input, true, new string[0]);
            var result = condition(this);
            _.Log(string.Concat("b:", result));
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}
}
