/*
 * Serializable records for store product data; ProductData exposes every field publicly, while
 * ProductList keeps two private ProductData fields.
 */
using System;
using UnityEngine;

[Serializable]
public class ProductData
{
	public string id;
	public string app_id;
	public string pName;
	public string description;
	public string icon;
	public string sub;
	public string sub_period;
	public int upgrade;
	public int durable;
	public int credits;
	public int bonus;
	public string pType;
	public String productID;
	public string localizedPrice;
	public string sortPrice;
	public string currencyCode;
	public string price;
}

[Serializable]
public class ProductList
{
	ProductData p1;
	ProductData p2;
}
