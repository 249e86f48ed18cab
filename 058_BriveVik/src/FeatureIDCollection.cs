/*
 * A plain list of FeatureID values with no added members.
 */
using System.Collections.Generic;

public class FeatureIDCollection : List<FeatureID>
{
}
