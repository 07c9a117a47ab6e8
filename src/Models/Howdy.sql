-- The Howdy database for SQLite; start.sh creates App_Data/Howdy.db from this file when there is none.
CREATE TABLE [Admin] (Id INTEGER PRIMARY KEY, Username nvarchar, Password nvarchar);
CREATE TABLE [Category] (Cat_Id int PRIMARY KEY NOT NULL, Cat_Name nvarchar, Cat_Image nvarchar);
CREATE TABLE [Item] (Product_id INTEGER PRIMARY KEY, Name nvarchar, Description nvarchar, Price int, Discount int, image nvarchar,
  Cat_Id int REFERENCES [Category] (Cat_Id), Cat_Name nvarchar);
CREATE TABLE [Order] (Order_id INTEGER PRIMARY KEY, Table_No int, Total_Bill int, Date_Time datetime);
CREATE TABLE [Ordered_Product] (Id INTEGER PRIMARY KEY, Product_id int REFERENCES [Item] (Product_id), Product_Name nvarchar,
  Quantity int, Price nvarchar, Order_id int REFERENCES [Order] (Order_id));
CREATE TABLE [Review] (Id INTEGER PRIMARY KEY, Username nvarchar, Food nvarchar, Environment nvarchar, Service nvarchar,
  Experience nvarchar, Suggestions nvarchar, DateTime datetime);
INSERT INTO [Admin] (Username, Password) VALUES ('admin', 'Admin'), ('manager', 'Manager');
