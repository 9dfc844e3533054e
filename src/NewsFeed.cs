/*
 * Declares an empty class that holds no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewsFeed {

}
