/*
 * Shop slot that keeps all of KnifeShopeController's behaviour, binding to a parent
 * KnifeConteinerController.
 */
using UnityEngine;

public class KnifeShopeBossController : KnifeShopeController
{
    
}
