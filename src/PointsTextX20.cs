/*
 * Adds nothing; inherits PointsText behaviour unchanged.
 */
using UnityEngine;

public class PointsTextX20 : PointsText {

}
