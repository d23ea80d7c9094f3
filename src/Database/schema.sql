-- RalbeDex.0 数据库结构和初始数据（MariaDB，utf8mb4）
-- 表名与 Model 类同名；客户配置 ClientConfigViewModel 存在 S_ClientCompanyConfig 表。

SET NAMES utf8mb4;

CREATE TABLE S_User (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  User_Name VARCHAR(50) NOT NULL,
  User_Account VARCHAR(50) NOT NULL UNIQUE,
  User_pwd VARCHAR(100) COLLATE utf8mb4_nopad_bin NOT NULL,
  User_RoleID INT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE S_RolePermission (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  RoleID INT NOT NULL,
  FunctionName VARCHAR(50) NOT NULL,
  FunctonUrl VARCHAR(100) NOT NULL,
  SortNo INT NOT NULL DEFAULT 0
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE S_ClientCompany (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  Client_CName VARCHAR(100) NOT NULL,
  Client_SName VARCHAR(50) NULL,
  Client_Addr VARCHAR(200) NULL,
  Remark VARCHAR(500) NULL,
  IsDelete VARCHAR(1) NOT NULL DEFAULT '0'
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE S_ClientCompanyConfig (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  ClientID INT NOT NULL UNIQUE,
  LinkString VARCHAR(10) NOT NULL DEFAULT '-',
  IsPrintAllCOA VARCHAR(1) NOT NULL DEFAULT '0',
  MergeTypes INT NOT NULL DEFAULT 0,
  IsUseNewCKDTemplate TINYINT(1) NOT NULL DEFAULT 0,
  IsPrintDefault TINYINT(1) NOT NULL DEFAULT 0,
  CKDTemp VARCHAR(100) NOT NULL DEFAULT '出库单.doc',
  CKDNewTemp VARCHAR(100) NOT NULL DEFAULT '出库单.frx',
  ContentColumns VARCHAR(500) NOT NULL DEFAULT 'ExpiryDate,Production_CName,BatchNo,Size,PackUnit,Count,UnitPrice,AllMoney,ProductionDateStr,-,-',
  DeliverCompanyName VARCHAR(100) NOT NULL DEFAULT '',
  CKDSubTitle VARCHAR(100) NOT NULL DEFAULT '',
  COASheepTemp VARCHAR(100) NOT NULL DEFAULT '羊血COA.frx',
  COAHorseTemp VARCHAR(100) NOT NULL DEFAULT '马血COA.frx',
  SheepLableTemp VARCHAR(100) NOT NULL DEFAULT '羊血标签.frx',
  HorseLableTemp VARCHAR(100) NOT NULL DEFAULT '马血标签.frx'
) DEFAULT CHARSET=utf8mb4;

-- 同一类型内 Fid 唯一；不同类型的 Fid 可以重复
CREATE TABLE S_dictionary (
  FType VARCHAR(50) NOT NULL,
  Fid INT NOT NULL,
  FName VARCHAR(50) NOT NULL,
  PRIMARY KEY (FType, Fid)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE S_Production (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  Production_CName VARCHAR(100) NOT NULL,
  Production_SName VARCHAR(50) NOT NULL,
  ProductinCode VARCHAR(50) NULL,
  Remark VARCHAR(500) NULL,
  IsDelete VARCHAR(1) NOT NULL DEFAULT '0',
  Production_Type INT NOT NULL DEFAULT 0,
  Expiry_Days INT NOT NULL DEFAULT 0,
  Batch_EarlyDays INT NOT NULL DEFAULT 0
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE T_ClientProduction (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  ClientID INT NOT NULL,
  ProductionID INT NOT NULL,
  UnitPrice DECIMAL(18,4) NOT NULL DEFAULT 0
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE S_COAConfig (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  ClientID INT NOT NULL,
  COANO VARCHAR(50) NOT NULL,
  ProductionType INT NULL,
  ReportDate DATETIME NULL,
  Amount VARCHAR(50) NULL,
  ClientName VARCHAR(100) NULL,
  BatchNO VARCHAR(100) NULL,
  ProductionNanme VARCHAR(100) NULL,
  COATitle VARCHAR(100) NULL,
  ExpireDate DATETIME NULL,
  OrderID VARCHAR(50) NULL,
  ProductionDate DATETIME NULL,
  SIze VARCHAR(200) NULL,
  RedCellCJLStanded VARCHAR(50) NULL,
  RedCellStanderd VARCHAR(50) NULL,
  TestResult VARCHAR(500) NULL,
  TestStanderd VARCHAR(50) NULL,
  PHStanderd VARCHAR(50) NULL,
  ProdcutionDes VARCHAR(200) NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE T_Order (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  OrderID VARCHAR(50) NOT NULL,
  ClientID INT NOT NULL,
  OperatorID INT NOT NULL,
  OrderType INT NOT NULL DEFAULT 0,
  Remark VARCHAR(500) NULL,
  DeliverPlanDate DATETIME NULL,
  OpreatorDate DATETIME NULL,
  ISDelete VARCHAR(1) NOT NULL DEFAULT '0',
  IsDeliverConfirm VARCHAR(1) NOT NULL DEFAULT '0',
  IsManagerConfirm VARCHAR(1) NOT NULL DEFAULT '0',
  MOrder INT NULL,
  IsSend VARCHAR(1) NOT NULL DEFAULT '0',
  DeliverCompany VARCHAR(50) NULL,
  DeliverOrderNO VARCHAR(50) NULL,
  DeliverWeight VARCHAR(20) NULL,
  DeliverRemark VARCHAR(500) NULL,
  DeliverDate DATETIME NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE T_Order_Detail (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  OrderID VARCHAR(50) NOT NULL,
  ProdcuitonID INT NOT NULL,
  OperatorDate DATETIME NULL,
  Size VARCHAR(20) NOT NULL,
  Unit VARCHAR(20) NULL,
  PackUnit VARCHAR(20) NULL,
  Count INT NOT NULL DEFAULT 0,
  BatchNo VARCHAR(100) NULL,
  ExpiryDate DATETIME NULL,
  ProductionDate DATETIME NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE T_Barcode (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  CreateDate DATETIME NOT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE T_ClientProductInfo (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  OrderID INT NOT NULL,
  Barcode VARCHAR(50) NULL,
  BatchNo VARCHAR(100) NULL,
  Num INT NOT NULL DEFAULT 0,
  ProductionName VARCHAR(100) NULL,
  companyName VARCHAR(100) NULL,
  Date VARCHAR(20) NULL,
  ProductionID INT NOT NULL DEFAULT 0,
  Spec VARCHAR(50) NULL,
  vaildDate VARCHAR(20) NULL,
  ProductionType VARCHAR(10) NULL,
  ProductionCode VARCHAR(50) NULL
) DEFAULT CHARSET=utf8mb4;

-- 商城：客户、订单及明细、售后、商品，由商城写入
CREATE TABLE C_ClientInfo (
  OPID VARCHAR(64) PRIMARY KEY,
  ClientName VARCHAR(50) NULL,
  CompanyID VARCHAR(20) NULL
) DEFAULT CHARSET=utf8mb4;

-- OrderState：1 待付款，2 已下单，3 已发货，4 已完成，5 已付款
CREATE TABLE M_Order (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  OPID VARCHAR(64) NOT NULL,
  OrderDate DATETIME NOT NULL,
  OrderState INT NOT NULL DEFAULT 1,
  Addr VARCHAR(200) NULL,
  Remark VARCHAR(500) NULL,
  TotalMoney DECIMAL(18,2) NOT NULL DEFAULT 0,
  TOrder VARCHAR(50) NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE M_OrderDetail (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  OrderID INT NOT NULL,
  ProductionName VARCHAR(100) NOT NULL,
  Spec VARCHAR(20) NULL,
  Unit VARCHAR(20) NULL,
  Count INT NOT NULL DEFAULT 1,
  SizeType VARCHAR(20) NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE M_AfterOrder (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  OrderID INT NOT NULL,
  IssueNote VARCHAR(1000) NULL,
  ReportDate DATETIME NOT NULL,
  ResolutionNote VARCHAR(1000) NULL,
  ResolutionDate DATETIME NULL,
  OrderAfterSaleState INT NOT NULL DEFAULT 1
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE M_AfterOrderImages (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  OrderID INT NOT NULL,
  ImagePath VARCHAR(200) NOT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE M_ProductType (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  TypeName VARCHAR(50) NOT NULL,
  DisplayOrder INT NULL,
  IsValid VARCHAR(1) NOT NULL DEFAULT '1'
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE M_Productions (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  ProductName VARCHAR(100) NULL,
  ProductTypeID INT NOT NULL DEFAULT 0,
  Size VARCHAR(20) NULL,
  SizeType INT NOT NULL DEFAULT 0,
  Unit VARCHAR(20) NULL,
  PackUnit VARCHAR(20) NULL,
  Price DECIMAL(18,2) NOT NULL DEFAULT 0,
  Description VARCHAR(2000) NULL,
  Banner VARCHAR(200) NULL,
  IsValid VARCHAR(1) NOT NULL DEFAULT '1'
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE M_ProductionImages (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  ProductionID INT NOT NULL,
  ImageType INT NOT NULL,
  ImageUrl VARCHAR(200) NOT NULL
) DEFAULT CHARSET=utf8mb4;

-- 初始数据
-- 角色 1 管理员：所有页面；角色 2 发货确认：订单和打印发货（登录后轮询已发货未确认的订单）
-- 密码存 Dal.S_User.HashPwd 的散列：admin 的密码是 admin123，deliver 的是 deliver123
INSERT INTO S_User (User_Name, User_Account, User_pwd, User_RoleID) VALUES
  ('管理员', 'admin', '3JnwAgGCXlvdLc+OyD/m/w==:yTzK1TP7uF0tEOdYHXaJjzwJbV+bQm/b17fLZAwamuI=', 1),
  ('发货员', 'deliver', 'AsBsoqA1uz+5fWKTDnIJ2Q==:g0JxUYhJcBd9ncnvJ93+vOQEBN8oE/9QBI7Ly7Kw/RM=', 2);

INSERT INTO S_RolePermission (RoleID, FunctionName, FunctonUrl, SortNo) VALUES
  (1, '订单管理', 'Pages.OrderManager', 1),
  (1, '打印发货', 'Pages.ReportPrintPage', 2),
  (1, '客户管理', 'Pages.ClientCompanyManager', 3),
  (1, '客户配置', 'Pages.ClientConfigPage', 4),
  (1, '客户产品', 'Pages.ClientProductionManager', 5),
  (1, '产品管理', 'Pages.ProductionManager', 6),
  (1, '出库汇总', 'Pages.SummaryManager', 7),
  (1, '商城订单', 'Mall.MallOrdersManager', 8),
  (1, '商城售后', 'Mall.MallAfterSaleManager', 9),
  (1, '商城客户', 'Mall.MallClientCompanyManager', 10),
  (1, '商城商品', 'Mall.MallProductManager', 11),
  (1, '商品类型', 'Mall.MallProductTypeManager', 12),
  (1, '用户设置', 'Pages.UserManager', 13),
  (2, '订单管理', 'Pages.OrderManager', 1),
  (2, '打印发货', 'Pages.ReportPrintPage', 2),
  (2, '用户设置', 'Pages.UserManager', 3);

INSERT INTO S_dictionary (FType, Fid, FName) VALUES
  ('DeliveryCompany', 1, '顺丰速运'),
  ('DeliveryCompany', 2, '京东物流'),
  ('DeliveryCompany', 3, '中通快递'),
  ('DeliveryCompany', 4, '自送'),
  ('OrderAfterSaleState', 1, '待处理'),
  ('OrderAfterSaleState', 2, '补发'),
  ('OrderAfterSaleState', 3, '退款'),
  ('OrderAfterSaleState', 4, '不予处理'),
  ('SizeType', 1, '无规格'),
  ('SizeType', 2, 'ml'),
  ('SizeType', 3, 'L'),
  ('UnitType', 1, '瓶'),
  ('UnitType', 2, '袋'),
  ('UnitType', 3, '盒'),
  ('PackType', 1, '箱'),
  ('PackType', 2, '盒'),
  ('PackType', 3, '袋'),
  ('IsValid', 0, '不展示'),
  ('IsValid', 1, '展示');
